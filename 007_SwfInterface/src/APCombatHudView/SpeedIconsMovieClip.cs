/*
 * Empty movie clip subclass with no members and no asset attribute.
 */
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	public class SpeedIconsMovieClip : SwfMovieClip
	{
	}
}
