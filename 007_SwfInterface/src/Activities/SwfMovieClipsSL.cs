/*
 * Scrollable lists for achievements and dailies, and the row clips they show. Each list type is a
 * plain SwfScrollableList subclass. The row classes describe one row's children: go and claim
 * buttons, a progress bar, title texts and a RewardsContainer. The daily row adds expiry and next
 * timers, a figure image with its backer, and two progress banners for the ready and normal
 * states.
 */
using UserInterface;

namespace SwfInterface.Activities
{
	public class AchievementsList : SwfScrollableList {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class AchievementsListItem : SwfMovieClip 
	{
		public DailiesGoButton GoBtn;
		public DailiesClaimButton ClaimBtn;
		public AchievementListItemProgressBar Progress;
		public AchievementsListItemTitleTextField TitleTF;
		public AchievementsListItemSubTitleTextField SubTitleTF;
		public DeprecatedProgressTextField ProgressTF;
		public RewardsContainer Rewards;
	}

	public class DailiesList : SwfScrollableList {}

	/// <summary>
	/// The daily row reuses the achievement row's button and progress bar types, so both rows share
	/// those clips.
	/// </summary>
	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class DailiesListItem : SwfMovieClip 
	{
		public DailiesGoButton GoBtn;
		public DailiesClaimButton ClaimBtn;
		public ExpiryTimerContainer ExpiryTimer;
		public ExpiryTimerContainer NextTimer;
		public DescriptionTextField DescriptionTF;
		public BigTitleTextField BigTitleTF;
		public EnergyTitleTextField EnergyTitleTF;
		public AchievementListItemProgressBar Progress;
		public MinifigImage MinifigImage;
		public MinifigBacker MinifigBackerImage;
		public TitleBackerReadyNineSlice ProgressBannerReady;
		public TitleBackerNineSlice ProgressBanner;
		public RewardsContainer Rewards;
		public DailiesListItemTitleTextField TitleTF;
		public ItemBGContainer Backer;
	}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ListBackgroundNSContainer : SwfMovieClip {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class ListBackgroundNineSlice : SwfNineSlice {}

	[SwfAsset("Flash/ActivitiesMenu.swf")]
	public class RewardsContainer : SwfMovieClip {}
}
