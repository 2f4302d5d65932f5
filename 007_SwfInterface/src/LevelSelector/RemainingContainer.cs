/*
 * Clip holding a RemainingTextField; the level selector side panel exposes it as Remaining.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RemainingContainer : SwfMovieClip 
	{
		public RemainingTextField TF;
	}
}
