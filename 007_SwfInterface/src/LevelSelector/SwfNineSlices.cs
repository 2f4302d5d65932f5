/*
 * Nine-slice backgrounds from CampaignLevelSelectorMenu.swf: chapter select, divider, green and
 * navy backgrounds in on and off states, and locked buttons. The file also covers bar and fill
 * pieces, label, panel, requirement and text backers, and the scroll bar. ChapterSelectBGNineSlice
 * alone has no SwfAsset mark. TextBackerNineSlice here is a separate type from the one of the same
 * name in SwfInterface.Activities, told apart by namespace.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	public class ChapterSelectBGNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class DividerNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class GreenBGOffNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class GreenBGOnNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class LockedBtnNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class NavyBGOffNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class NavyBGOnNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class BarBackerNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class BarShardsReadyNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class FillBarNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class FillMaskNineSlice : SwfNineSlice 
	{}

	/// <summary>
	/// TextLabelBackerNineSlice is the subtitle header's BackerNS, and PanelBackerNineSlice below
	/// is the side panel's BG.
	/// </summary>
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class TextLabelBackerNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class PanelBackerNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementBackerNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ScrollbarNineSlice : SwfNineSlice 
	{}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class TextBackerNineSlice : SwfNineSlice 
	{}
}
