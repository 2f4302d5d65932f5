/*
 * Pairs a FilterTextField with an ArrowDown and serves as FilterOff's Clip.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class FilterArrowDown : SwfMovieClip
	{
		public FilterTextField TF;

		public ArrowDown Arrow;
	}
}
