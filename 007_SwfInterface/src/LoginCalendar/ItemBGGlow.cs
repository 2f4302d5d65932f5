/*
 * Movie clip that RewardItem exposes as Glow, its item background.
 */
using UserInterface;

namespace SwfInterface.LoginCalendar
{
    [SwfAsset("Flash/LoginCalendarSubSection.swf")]
	public class ItemBGGlow : SwfMovieClip
	{
	}
}
