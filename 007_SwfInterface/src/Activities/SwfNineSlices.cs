/*
 * Nine-slice backgrounds from ActivitiesMenu.swf: buttons in claim, pressed, disabled, off and on
 * states, progress bar layers, and text and title backers. All of them carry the SwfAsset mark
 * except BGNineSlice, which the root view holds as its Guild field.
 */
using UserInterface;

namespace SwfInterface.Activities
{
	public class BGNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ButtonClaimNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ButtonClaimPressNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ButtonDisabledNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ButtonOffNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ButtonOffPressedNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ButtonOnNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class NavBackerNineSlice : SwfNineSlice {}

	/// <summary>
	/// These three progress slices are the FillBar, bg and ReadyBar layers of
	/// AchievementListItemProgressBar.
	/// </summary>
	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ProgressBarNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ProgressBarBGNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ProgressBarReadyNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class TextBackerNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class TitleBackerNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class TitleBackerReadyNineSlice : SwfNineSlice {}
}
