/*
 * Menu view bound to the debug menu SWF, exposing a title, checkbox, stats list and list
 * background.
 */
using UserInterface;

namespace SwfInterface.APDebugMenu
{
	[SwfAsset("Flash/APDebugMenu.swf")]
	public class APDebugMenuView : MenuView
	{
		public PanelTitleTextField TitleTF;
		public StatsPanelCheckBox PanelControl;
		public StatsList StatsList;
		public StatsListBG StatsBG;
	}
}
