/*
 * Movie clip holding one public SpeedButton child field, with no asset attribute.
 */
using UserInterface;

namespace SwfInterface.APCombatHudView
{
	public class SpeedButtonContainer : SwfMovieClip
	{
		public SpeedButton SpeedBtn;
	}
}
