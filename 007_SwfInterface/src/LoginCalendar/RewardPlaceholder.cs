/*
 * Movie clip that RewardItem exposes as ItemPlaceholder, its item art slot.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class RewardPlaceholder : SwfMovieClip
	{
	}
}
