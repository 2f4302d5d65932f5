/*
 * Memberless SwfNineSlice subclass tagged for TeamSelectionMenu.swf.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class ItemListSubtitleBackerNineSlice : SwfNineSlice
	{
	}
}
