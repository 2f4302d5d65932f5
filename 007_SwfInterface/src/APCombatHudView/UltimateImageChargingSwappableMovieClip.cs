/*
 * Empty movie clip subclass tied by its attribute to the APCombatHud SWF.
 */
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	[SwfAsset("Flash/APCombatHud.swf")]
	public class UltimateImageChargingSwappableMovieClip : SwfMovieClip
	{
	}
}
