/*
 * The level selector's own TagContainer, separate by namespace from the build sequence one and
 * with no typed children.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class TagContainer : SwfMovieClip {}
}
