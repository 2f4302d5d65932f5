/*
 * Root view of the build sequence menu, tied to BuildSequenceMenu.swf. It holds the scrubber and
 * its backdrop, two box art panels, the set info and the builder secret.
 */
using UserInterface;

namespace SwfInterface.BuildSequence
{
	[SwfAsset("Flash/BuildSequenceMenu.swf")]
	public class SwfBuildSequenceMenuView : MenuView 
	{
		public Scrubber Scrubber;
		public AlternativeLegoLogo AlternativeLegoLogo;
		public AlternativeBoxArtInfo AlternativeBoxArt;
		public BoxArtInfo BoxInfo;
		public SetInfo SetInfo;
		public BuilderSecret BuildSecret;
		public ScrubberBGNineSlice ScrubberBG;
	}
}
