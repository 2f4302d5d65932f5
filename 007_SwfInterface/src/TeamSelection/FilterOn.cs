/*
 * On-state clip for FilterCheckBox, wrapping one FilterArrowUp as Clip.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class FilterOn : SwfMovieClip
	{
		public FilterArrowUp Clip;
	}
}
