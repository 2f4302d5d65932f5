/*
 * Goal cell background clip that RewardItem exposes as its GoalBG field.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class GoalBG : SwfMovieClip
	{
	}
}
