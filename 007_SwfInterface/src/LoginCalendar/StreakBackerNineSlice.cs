/*
 * Nine-slice from LoginCalendarSubSection.swf with no members of its own.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class StreakBackerNineSlice : SwfNineSlice
	{
	}
}
