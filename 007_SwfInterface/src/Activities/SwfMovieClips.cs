/*
 * Typed wrappers for the movie clips, buttons and containers inside ActivitiesMenu.swf that the
 * activities screens fill in. Each class derives from a UserInterface base type: movie clip,
 * button, checkbox, radio, delayed progress bar or text field. Its public fields name the typed
 * children it contains, so the nesting follows the fields. The view holds a BottomBarRadio, which
 * holds four BottomBarCheckBox tabs, each with a notification and on and off button states. The
 * checkbox, radio, on and off button and not-available classes carry no SwfAsset mark; the rest
 * point at ActivitiesMenu.swf.
 */
using UserInterface;

namespace SwfInterface.Activities
{
	/// <summary>
	/// Delayed progress bar shared by the achievement and daily list rows. It layers a background,
	/// a fill bar, a ready-state bar and a progress text field.
	/// </summary>
	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementListItemProgressBar : SwfDelayedProgressBar
	{
		public ProgressTextField TF;
		public ProgressBarReadyNineSlice ReadyBar;
		public ProgressBarNineSlice FillBar;
		public ProgressBarBGNineSlice bg;
	}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementProgressBG : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementProgressFill : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementProgressReady : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementsImagePlaceholder : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class HomeBackground : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ItemBGContainer : SwfMovieClip 
	{
		public NavBackerNineSlice BG;
	}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class BigTitleTextField : SwfTextfield {}

	/// <summary>
	/// One tab of the bottom bar, with a Notification badge and separate clips for its On and Off
	/// states.
	/// </summary>
	public class BottomBarCheckBox : SwfCheckBox
	{
		public Notification Notification;
		public OnStateBottomButton On;
		public OffStateBottomButton Off;
	}

	public class BottomBarRadio : SwfRadio
	{
		public BottomBarCheckBox Daily;
		public BottomBarCheckBox Calendar;
		public BottomBarCheckBox Guild;
		public BottomBarCheckBox Achievements;
	}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ButtonOffContainer : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ButtonOffPressedContainer : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ButtonOnContainer : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class DailiesClaimButton : SwfButtonSimple
	{
		public AchievementsClaimButtonTextField TF;
	}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class DailiesGoButton : SwfButtonSimple
	{
		public AchievementsGoButtonTextField TF;
	}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class MoreRewardsButton : SwfButtonSimple {}

	public class OffStateBottomButton : SwfButtonSimple
	{
		public BottomButtonOffTextField TF;
	}

	/// <summary>
	/// The on state keeps two labels: TF, and TF_Disabled, which has the same type as the off
	/// state's label.
	/// </summary>
	public class OnStateBottomButton : SwfButtonSimple
	{
		public BottomButtonOffTextField TF_Disabled;
		public BottomButtonTextField TF;
	}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class RewardButton : SwfButtonSimple
	{
		public RewardImageContainer Image;
	}

	/// <summary>
	/// Timer panel with a title, a timer text and a backer. Each daily row uses it twice, as
	/// ExpiryTimer and NextTimer.
	/// </summary>
	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ExpiryTimerContainer : SwfMovieClip 
	{
		public EnergyTimerTextField TimerTF;
		public TextBackerNineSlice Backer;
		public EnergyTimerTitleTextField TitleTF;
	}

	/// <summary>
	/// Fallback panel with a title and a description text field, exposed on the root view as
	/// NotAvailable.
	/// </summary>
	public class NotAvailableContainer : SwfMovieClip
	{
		public NotAvailableTextField DescriptionTF;
		public NotAvailableTitleTextField TitleTF;
	}
}
