/*
 * Movie clip bound to the APCombatHud SWF, wrapping one swappable movie clip child.
 */
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	[SwfAsset("Flash/APCombatHud.swf")]
	public class UltimateImageReadyMovieClip : SwfMovieClip
	{
		public UltimateImageReadySwappableMovieClip Swappable;
	}
}
