/*
 * Pairs a FilterTextField with an ArrowUp and serves as FilterOn's Clip.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class FilterArrowUp : SwfMovieClip
	{
		public FilterTextField TF;

		public ArrowUp Arrow;
	}
}
