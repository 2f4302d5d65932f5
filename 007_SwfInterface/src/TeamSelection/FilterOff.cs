/*
 * Off-state clip for FilterCheckBox, wrapping one FilterArrowDown as Clip.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class FilterOff : SwfMovieClip
	{
		public FilterArrowDown Clip;
	}
}
