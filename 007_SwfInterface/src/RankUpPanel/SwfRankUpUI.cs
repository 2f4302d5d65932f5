/*
 * Declares the part types held by the rank-up panel view. Most are memberless subclasses that give
 * each part a distinct type, and a few containers nest them. ShardDataContainer holds an
 * XpProgressBar built from four nine-slices, and RankUpPanelStarsBar holds a StarStrip of seven
 * StarContainers, each with a Fill. Types here such as CloseButton, StarStrip and XpProgressBar
 * are separate from same-named types in other panel namespaces, so a change to one does not carry
 * over to the others.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.RankUpPanel
{
    /// <summary>
    /// XpProgressBar extends SwfDelayedProgressBar rather than SwfMovieClip and adds four
    /// nine-slice parts. The same four-part layout is declared again as a separate type in the
    /// UpgradeSetPanel namespace.
    /// </summary>
    public class XpProgressBar : SwfDelayedProgressBar
    {
        public BarShardsReadyNineSlice Complete;
        public FillMaskNineSlice fill;
        public FillBarNineSlice fillbar;
        public BarBackerNineSlice bg;
    }

    public class BuildShardPlaceholder : SwfMovieClip
    {
    	
    }

    /// <summary>
    /// Both AssembleBtn and RankBtn in the view use this type. CenteredTF reuses
    /// FindButtonTextField, which is also the type of FindButton.TF.
    /// </summary>
    public class BigRankButton : SwfButtonSimple
    {
        public BigButtonCostExtTextField CostTF;
        public BigButtonTextField TF;
        public FindButtonTextField CenteredTF;
    }

    public class CloseButton : SwfButtonSimple
    {
        
    }

    public class FindButton : SwfButtonSimple
    {
        public FindButtonTextField TF;
    }

    public class RankUpList : SwfScrollableList
    {
    	
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class RankUpListItem : SwfMovieClip
    {
        public RankUpItemTitleTextField TitleTF;
        public RankUpItemStatTextField StatTF;
        public RankUpItemStatAddedTextField AddedTF;
    }

    /// <summary>
    /// RankUpPanelStarsBar pairs a current-rank text field with the seven-slot StarStrip.
    /// </summary>
    public class RankUpPanelStarsBar : SwfMovieClip
    {
        public RankUpPanelCurrentRankTextField TF;
        public StarStrip Stars;
    }

    /// <summary>
    /// ShardDataContainer groups the shard placeholder, its XpProgressBar and the ShardsTF text
    /// field under the view's Shard field.
    /// </summary>
    public class ShardDataContainer : SwfMovieClip
    {
        public BuildShardPlaceholder ShardPlaceholder;
        public XpProgressBar ShardProgress;
        public ShardsTextField ShardsTF;
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class ShardIcon : SwfMovieClip
    {
    	
    }

    public class BarBackerNineSlice : SwfNineSlice
    {
    }

    public class BarShardsReadyNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class ButtonNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class ButtonOnNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class DarkContainerNineSlice : SwfNineSlice
    {
        
    }

    public class FillBarNineSlice : SwfNineSlice
    {
    }

    public class FillMaskNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class GreenButtonOffNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class GreenButtonOnNineSlice : SwfNineSlice
    {
    }

    public class PanelBackingNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class SubtitleBackerNineSlice : SwfNineSlice
    {
        
    }

    /// <summary>
    /// Each star slot holds one StarFillContainer as Fill, and the fill type adds no members.
    /// </summary>
    public class StarContainer : SwfMovieClip
    {
        public StarFillContainer Fill;
    }

    public class StarFillContainer : SwfMovieClip
    {
    	
    }

    /// <summary>
    /// StarStrip fixes exactly seven StarContainer slots, Star1 to Star7, as separate fields rather
    /// than a collection.
    /// </summary>
    public class StarStrip : SwfMovieClip
    {
        public StarContainer Star1;
        public StarContainer Star2;
        public StarContainer Star3;
        public StarContainer Star4;
        public StarContainer Star5;
        public StarContainer Star6;
        public StarContainer Star7;
    }

    public class BigButtonCostExtTextField : SwfTextfield
    {
    	
    }

    public class BigButtonTextField : SwfTextfield
    {
    	
    }

    public class FindButtonTextField : SwfTextfield
    {
    	
    }

    /// <summary>
    /// The three RankUpItem text field types carry the asset attribute and are the field types of
    /// RankUpListItem.
    /// </summary>
    [SwfAsset("Flash/RankUpPanel.swf")]
    public class RankUpItemStatAddedTextField : SwfTextfield
    {
        
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class RankUpItemStatTextField : SwfTextfield
    {
        
    }

    [SwfAsset("Flash/RankUpPanel.swf")]
    public class RankUpItemTitleTextField : SwfTextfield
    {
        
    }

    public class RankUpPanelCurrentRankTextField : SwfTextfield
    {
    	
    }

    public class ShardsTextField : SwfTextfield
    {
    	
    }

    public class SidePanelTitleTextField : SwfTextfield
    {
    	
    }
}
