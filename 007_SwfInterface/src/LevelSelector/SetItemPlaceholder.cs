/*
 * Set item placeholder clip from CampaignLevelSelectorMenu.swf, with no typed children.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class SetItemPlaceholder : SwfMovieClip {}
}
