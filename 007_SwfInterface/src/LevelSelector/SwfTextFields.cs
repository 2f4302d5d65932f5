/*
 * Text field types for CampaignLevelSelectorMenu.swf. Each is an empty SwfTextfield subclass
 * marked with that file, so the side panel, buttons, requirements and locks can declare typed
 * labels. Battle and auto buttons each have centered, cost and plain variants. Chapter buttons and
 * requirement checkboxes each have on and off variants.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class AutoButtonCenteredTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class AutoButtonCostTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class AutoButtonTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class BattleButtonCenteredTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class BattleButtonCostTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class BattleButtonTextField : SwfTextfield 
	{}

	/// <summary>
	/// The side panel holds this type as its DescriptionTF.
	/// </summary>
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class BattleDescTextField : SwfTextfield 
	{}

	/// <summary>
	/// Shown in the replay module as PlayableInTF.
	/// </summary>
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class BattlePlayableInTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ChapterBtnOnTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ChapterBtnTextField : SwfTextfield 
	{}

	/// <summary>
	/// Shown in RequirementsModule as GearScoreTF, next to the GearTitleTF label.
	/// </summary>
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class GearScoreTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class IndividualPowerTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class LockLevelTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class LockTitleTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class MinifigLevelTextField : SwfTextfield 
	{}

	/// <summary>
	/// Label inside each SubtitleHeader.
	/// </summary>
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class SidePanelSubHeaderTextField : SwfTextfield 
	{}

	/// <summary>
	/// Serves both LevelTitleTF and GearTitleTF in the requirements module.
	/// </summary>
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RecommendedStatTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RecommendedTitleTextField : SwfTextfield 
	{}

	/// <summary>
	/// Held by RemainingContainer as its only child.
	/// </summary>
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RemainingTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ReplayTimerTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementCheckboxOffTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementCheckboxOnTextField : SwfTextfield 
	{}

	/// <summary>
	/// Held by RequirementLock as its TF.
	/// </summary>
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementLockTextField : SwfTextfield 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementTitleTextField : SwfTextfield 
	{}

	/// <summary>
	/// Used by ShardsBar beside its XP bar.
	/// </summary>
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ShardsTextField : SwfTextfield 
	{}

}
