/*
 * Movie clip exposing four public child fields for the speed, auto, chat and bounds elements.
 */
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	public class OptionsBarMovieClip : SwfMovieClip
	{
		public SpeedButtonContainer SpeedContainer;
		public AutoButtonCheckBox AutoContainer;
		public ChatButtonContainer ChatContainer;
		public BoundsBottomBarMovieClip Bounds;
	}
}
