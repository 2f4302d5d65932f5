/*
 * Empty movie clip, used as the type of ListItem's SetPlaceholder field.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class SetItemPlaceholder : SwfMovieClip
	{
	}
}
