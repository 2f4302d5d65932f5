/*
 * Requirement clips for the campaign level selector: icon clips, a requirement image, and the
 * requirements module with level, recommended stats, gear score and a requirements list.
 * LevelTitleTF and GearTitleTF share the RecommendedStatTextField type.
 */
using Common;
using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class IneligibleIconMovieClip : SwfMovieClip {}
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class MfOrSetIconMovieClip : SwfMovieClip {}
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementImage : SwfMovieClip {}
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class RequirementsModule : SwfMovieClip 
	{
		public LevelContainer Level;
		public RecommendedStatTextField LevelTitleTF;
		public RecommendedTitleTextField RecommendedTitleTF;
		public RecommendedStatTextField GearTitleTF;
		public GearScoreTextField GearScoreTF;
		public RequirementsList List;
	}
}
