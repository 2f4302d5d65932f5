/*
 * Lays out the level-up panel view as a MenuView subclass with public typed parts. Several of
 * those parts, such as BigRankButton, CloseButton and LevelingWidget, are declared in
 * SwfLevelUpUI.cs in the same namespace.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.LevelUpPanel
{
    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class SwfLevelUpPanelMenuView : MenuView
    {
        public InsufficientXPContainer InsufficientXP;
        public XpStash XpStash;
        public MaxLevelContainer MaxLevel;
        public LevelUpContainer LevelUp;
        public LevelingWidget LevelWidget;
        public StatsContainer Stats;
        public BigRankButton LevelBtn;
        public CloseButton CloseBtn;
        public SidePanelTitleTextField TitleTF;
        public PanelBackingNineSlice BG;
    }
}
