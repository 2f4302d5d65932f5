/*
 * Empty movie clip for TeamSelectionMenu.swf, used as the type of InfoPanelView's Template.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class InfoPanelPositionTempate : SwfMovieClip
	{
	}
}
