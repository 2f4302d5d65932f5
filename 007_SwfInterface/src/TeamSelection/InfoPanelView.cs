/*
 * Groups a position template clip, a text field and an InfoBackerNineSlice background in one clip.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class InfoPanelView : SwfMovieClip
	{
		public InfoPanelPositionTempate Template;

		public InfoPanelTextField TF;

		public InfoBackerNineSlice BG;
	}
}
