/*
 * Movie-clip subclass from the popup SWF that exposes a title field, a BuffItemsListMovieClip, a
 * tall nine-slice background and a bounds clip.
 */
using UserInterface;

namespace SwfInterface.APInfoPopupView
{
	[SwfAsset("Flash/APInfoPopup.swf")]
	public class BuffPopupMovieClip : SwfMovieClip
	{
		public TitleTextField TitleTF;

		public BuffItemsListMovieClip BuffItems;

		public TallInfoBoxNineSlice TallBackgroundNS;

		public BackerBoundsMovieClip BgBounds;
	}
}
