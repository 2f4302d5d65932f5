/*
 * Side panel of the campaign level selector. It gathers three headers, three scroll bars, the
 * remaining, replay, lock and requirements modules, minifig and rewards lists, and a win condition
 * image. It also holds the title and description, the battle and auto buttons, and a backer. The
 * smaller classes that follow are its title text, the skip replay cost text and the win condition
 * image.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class SidePanel : SwfMovieClip 
	{
		public SubtitleEvents HeaderEvents;
		public SubtitleHeader HeaderRewards;
		public SubtitleHeader HeaderBattleInfo;
		public ScrollBar MinifigScrollBar;
		public ScrollBar RewardsScrollBar;
		public ScrollBar RequirementsScrollBar;
		public RemainingContainer Remaining;
		public ReplayModule Replay;
		public RequirementLock Lock;
		public RequirementsModule Requirements;
		public MinifigList MinifigList;
		public RewardsList RewardsList;
		public WinConditionImage WinCondition;
		public SidePanelTitleTextField TitleTF;
		public BattleDescTextField DescriptionTF;
		public BattleButton BattleBtn;
		public AutoButtonContainer Auto;
		public PanelBackerNineSlice BG;
	}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class SidePanelTitleTextField : SwfTextfield {}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class SkipReplayButtonCostTextField : SwfTextfield {}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class WinConditionImage : SwfMovieClip {}
}
