/*
 * Memberless SwfNineSlice, used as BG by both InfoPanelView and RequirementsPanel.
 */
namespace SwfInterface.TeamSelection
{
	public class InfoBackerNineSlice : SwfNineSlice
	{
	}
}
