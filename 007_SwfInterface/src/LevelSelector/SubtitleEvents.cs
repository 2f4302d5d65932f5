/*
 * Events subtitle clip holding a RequirementRadio; the side panel exposes it as HeaderEvents.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class SubtitleEvents : SwfMovieClip 
	{
		public RequirementRadio Radio;
	}
}
