/*
 * Subtitle header with a text field over a label backer. The side panel uses two of them, for
 * rewards and for battle info.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class SubtitleHeader : SwfMovieClip 
	{
		public SidePanelSubHeaderTextField TF;
		public TextLabelBackerNineSlice BackerNS;
	}
}
