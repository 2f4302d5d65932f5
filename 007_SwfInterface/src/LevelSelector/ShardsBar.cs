/*
 * Shards bar from CampaignLevelSelectorMenu.swf that pairs an XP progress bar with a shards text
 * field.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class ShardsBar : SwfMovieClip 
	{
		public XpProgressBar XpBar;
		public ShardsTextField ShardsTF;
	}
}
