/*
 * Lock clip with a single text field, exposed by the side panel as Lock.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementLock : SwfMovieClip 
	{
		public RequirementLockTextField TF;
	}
}
