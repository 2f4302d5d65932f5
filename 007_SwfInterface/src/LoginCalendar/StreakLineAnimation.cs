/*
 * Movie clip from LoginCalendarSubSection.swf adding no members to SwfMovieClip.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class StreakLineAnimation : SwfMovieClip
	{
	}
}
