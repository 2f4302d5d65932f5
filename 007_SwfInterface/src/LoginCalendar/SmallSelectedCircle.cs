/*
 * Movie clip that RewardItem exposes as Selected within a reward cell.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class SmallSelectedCircle : SwfMovieClip
	{
	}
}
