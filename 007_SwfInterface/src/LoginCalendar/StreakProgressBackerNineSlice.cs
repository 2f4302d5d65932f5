using UserInterface;

namespace SwfInterface.LoginCalendar
{
    /// Nine Slice To Scale With The Width
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class StreakProgressBackerNineSlice : SwfNineSlice
	{
	}
}
