/*
 * Declares classes for elements of the campaign level selector menu, all tagged with
 * CampaignLevelSelectorMenu.swf except ChapterArrowButton and ChapterRadio. The menu view holds
 * two chapter arrow buttons, a chapter radio and a background. ChapterCheckBox pairs separate Off
 * and On buttons with a lock tag. Other classes describe battle and auto buttons with cost fields,
 * an XP progress bar, requirement, reward and minifig lists with their items, and a scroll bar.
 */
using Common;


namespace SwfInterface.LevelSelector
{
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class SwfCampaignLevelSelectorMenuView : UserInterface.MenuView
	{
		/// <summary>
		/// Both arrows share the ChapterArrowButton type, one of two classes in this file with no
		/// SwfAsset attribute.
		/// </summary>
		public ChapterArrowButton RightArrowBtn;		
		public ChapterArrowButton LeftArrowBtn;		
		public ChapterRadio Radio;		
		public ChapterSelectBGNineSlice BG;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class AutoButtonContainer : SwfMovieClip
	{
		public AutoButton AutoBtn;		
	}
	
	/// <summary>
	/// Derives from SwfDelayedProgressBar and splits the bar into four nine-slices (ready, fill
	/// mask, fill bar and backer), each of its own class.
	/// </summary>
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class XpProgressBar : UserInterface.SwfDelayedProgressBar
	{
		public BarShardsReadyNineSlice Ready;		
		public FillMaskNineSlice fill;		
		public FillBarNineSlice fillbar;		
		public BarBackerNineSlice bg;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class BattlePlayableContainer : SwfMovieClip
	{
		public ReplayTimerTextField TimerTF;		
	}
	
	/// <summary>
	/// AutoButton and BattleButton each hold a centered text field, a plain text field, a cost
	/// field and a CurrencyPlaceholder, but each uses its own text field classes.
	/// </summary>
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class AutoButton : SwfButtonSimple
	{
		public AutoButtonCenteredTextField AutoCenteredTF;		
		public AutoButtonCostTextField CostTF;		
		public AutoButtonTextField AutoTF;		
		public CurrencyPlaceholder Placeholder;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class BattleButton : SwfButtonSimple
	{
		public BattleButtonCenteredTextField BattleCenteredTF;		
		public BattleButtonTextField BattleTF;		
		public BattleButtonCostTextField CostTF;		
		public CurrencyPlaceholder Placeholder;		
	}
	
	public class ChapterArrowButton : SwfButtonSimple
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ChapterButton : SwfButtonSimple
	{
		public ChapterBtnTextField TF;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ChapterSelectedButton : SwfButtonSimple
	{
		public ChapterBtnOnTextField TF;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class SkipReplayTimerButton : SwfButtonSimple
	{
		public SkipReplayButtonCostTextField CostTF;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class CurrencyPlaceholder : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class FirstTimeMc : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class GearRanks : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ItemPlaceholder : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class LevelContainer : SwfMovieClip
	{
		public MinifigLevelTextField TF;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementItem : SwfMovieClip
	{
		public IneligibleIconMovieClip Lock;		
		public TagContainer Tag;		
		public RequirementTitleTextField NameTF;		
		public StarStripWide Stars;		
		public MfOrSetIconMovieClip Icon;		
		public RequirementImage Swappable;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementsList : SwfScrollableList
	{
	}
	
	/// <summary>
	/// Combines a shard bar, a power text field, gear ranks, a short star strip, a level container
	/// and three placeholder clips.
	/// </summary>
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ListItem : SwfMovieClip
	{
		public ShardsBar Shards;		
		public IndividualPowerTextField PowerTF;		
		public GearRanks GearRank;		
		public StarStripShort Stars;		
		public LevelContainer Level;		
		public SetTalismenPlaceholder TalismanPlaceholder;		
		public ItemPlaceholder Placeholder;		
		public SetItemPlaceholder SetPlaceholder;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class MinifigList : SwfScrollableList
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RewardItem : SwfMovieClip
	{
		public FirstTimeMc First;		
		public MiniNotificationPip NotificationMini;		
		/// <summary>
		/// This is SwfInterface.LevelSelector.RewardPlaceholder, tagged with this menu's SWF; the
		/// Gacha namespace declares a separate class of the same name.
		/// </summary>
		public RewardPlaceholder Placeholder;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RewardPlaceholder : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RewardsList : SwfScrollableList
	{
	}
	
	/// <summary>
	/// Pairs a ScrollbarBG clip with a nine-slice bar.
	/// </summary>
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ScrollBar : SwfMovieClip
	{
		public ScrollbarBG BG;		
		public ScrollbarNineSlice Bar;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ScrollbarBG : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class LockTag : SwfMovieClip
	{
		public LockLevelTextField LevelTF;		
		public LockTitleTextField TitleTF;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class MiniNotificationPip : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ChapterCheckBox : UserInterface.SwfCheckBox
	{
		/// <summary>
		/// Off and On are different button classes, ChapterButton and ChapterSelectedButton, each
		/// with its own text field type, plus a LockTag with level and title text fields.
		/// </summary>
		public LockTag LevelLock;		
		public ChapterButton Off;		
		public ChapterSelectedButton On;		
	}
	
	/// <summary>
	/// Unlike RequirementRadio, declares no option fields.
	/// </summary>
	public class ChapterRadio : UserInterface.SwfRadio
	{
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RadioSelectedOff : SwfMovieClip
	{
		public RequirementCheckboxOffTextField TF;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RadioSelectedOn : SwfMovieClip
	{
		public RequirementCheckboxOnTextField TF;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementCheckBox : UserInterface.SwfCheckBox
	{
		/// <summary>
		/// On and Off are movie clips here, not buttons as in ChapterCheckBox, each with its own
		/// text field class.
		/// </summary>
		public RadioSelectedOn On;		
		public RadioSelectedOff Off;		
	}
	
	[UserInterface.SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementRadio : UserInterface.SwfRadio
	{
		/// <summary>
		/// Required and Eligible are both RequirementCheckBox, so they share one On and Off layout.
		/// </summary>
		public RequirementCheckBox Required;		
		public RequirementCheckBox Eligible;		
	}
	
}
