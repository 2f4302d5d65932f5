/*
 * Movie clip from LoginCalendarSubSection.swf, exposed by RewardItem as its Checkmark.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class Checkmark : SwfMovieClip
	{
	}
}
