using UserInterface;

namespace SwfInterface.LoginCalendar
{
    /// Nine Slice Wrapper For The Inactive Tile Bgp
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class GreenBGOffNineSlice : SwfNineSlice
	{
	}
}
