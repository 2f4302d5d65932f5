/*
 * Memberless SwfNineSlice subclass tagged for Flash/TeamSelectionMenu.swf.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class AllyBackerNineSlice : SwfNineSlice
	{
	}
}
