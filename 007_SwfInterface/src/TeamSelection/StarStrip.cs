/*
 * Memberless movie clip held as ListItem's Stars, a separate type from StarStripMovieClip.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class StarStrip : SwfMovieClip
	{
	}
}
