/*
 * Day cell clip holding a StreakTextField; RewardItem exposes it as Day.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class DayContainer : SwfMovieClip
	{
		public StreakTextField TF;
	}
}
