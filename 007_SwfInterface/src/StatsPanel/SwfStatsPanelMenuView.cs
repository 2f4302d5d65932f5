/*
 * Lays out the stats panel view as a MenuView subclass whose CloseBtn, ScrollBar, List, TitleTF
 * and BG are typed by classes in SwfStatsUI.cs.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.StatsPanel
{
    [SwfAsset("Flash/StatsPanel.swf")]
    public class SwfStatsPanelMenuView : MenuView
    {
        public CloseButton CloseBtn;
        public ScrollBar ScrollBar;
        public StatsList List;
        public SidePanelTitleTextField TitleTF;
        public PanelBackingNineSlice BG;
    }
}
