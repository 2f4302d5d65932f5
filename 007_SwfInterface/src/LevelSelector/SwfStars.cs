/*
 * Star rating clips. A star holds a fill clip, and the wide strip holds seven named stars, Star1
 * through Star7. The short strip declares no stars.
 */
using Common;
using UserInterface;

namespace SwfInterface.LevelSelector
{
	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class StarContainer : SwfMovieClip {
		public StarFillContainer Fill;
	}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class StarFillContainer : SwfMovieClip {}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class StarStripShort : SwfMovieClip {}

	[SwfAsset("Flash/CampaignLevelSelectorMenu.swf")]
	public class StarStripWide : SwfMovieClip {
		public StarContainer Star1;
		public StarContainer Star2;
		public StarContainer Star3;
		public StarContainer Star4;
		public StarContainer Star5;
		public StarContainer Star6;
		public StarContainer Star7;
	}
}
