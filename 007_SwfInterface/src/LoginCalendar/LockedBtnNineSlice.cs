/*
 * Nine-slice from LoginCalendarSubSection.swf adding nothing to SwfNineSlice.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}
}
