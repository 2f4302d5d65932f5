/*
 * Lays out the rank-up panel view as a MenuView subclass with typed public parts. AssembleBtn and
 * RankBtn share the BigRankButton type, so both expose CostTF, TF and CenteredTF.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.RankUpPanel
{
    [SwfAsset("Flash/RankUpPanel.swf")]
    public class SwfRankUpPanelMenuView : MenuView
    {
        public ShardDataContainer Shard;
        public RankUpPanelStarsBar RankBar;
        public RankUpList List;
        public BigRankButton AssembleBtn;
        public BigRankButton RankBtn;
        public FindButton FindBtn;
        public CloseButton CloseBtn;
        public SidePanelTitleTextField TitleTF;
        public PanelBackingNineSlice BG;
    }
}
