/*
 * Wraps one StarFillMovieClip as Fill. StarStripMovieClip holds seven of these.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class StarContainerMovieClip : SwfMovieClip
	{
		public StarFillMovieClip Fill;
	}
}
