/*
 * Lays out the Build panel the same way: SwfBuildPanelMenuView is a MenuView root whose public
 * fields hold typed clips, buttons and text fields, each declaring its own children. This
 * namespace has its own CloseButton, LockedPanelIcon, StarStrip and AbilityTierLockedItem,
 * separate from the same-named Ability panel classes. Here AbilityTierLockedItem has only the
 * unlocks-at field, the stars and the description. The deepest chain is shard progress: Shard
 * holds an XpProgressBar, a shards text field and a placeholder.
 */
using UserInterface;

namespace SwfInterface.BuildPanel
{
    [SwfAsset("Flash/BuildPanel.swf")]
    public class SwfBuildPanelMenuView : MenuView
    {
        public LockedPanelIcon AbilityLock;

        public AbilityTierLockedItem UnlockCondition;

        public BuildButton BuildBtn;

        public ShardDataContainer Shard;

        /// <summary>
        /// Typed AbilityIcon, whose Placeholder is a ShardPlaceholder, a different class from the
        /// BuildShardPlaceholder inside Shard.
        /// </summary>
        public AbilityIcon AbilityShard;

        public CloseButton CloseBtn;

        public AbilityTextField AbilityTitleTF;

        public AbilityTypeTextField AbilityTypeTF;

        public FindButton FindBtn;

        public PanelBackingNineSlice BG;
    }

    public class AbilityIcon : SwfMovieClip
    {
        public ShardPlaceholder Placeholder;
    }

    /// <summary>
    /// Carries the path but is held by no field in this file.
    /// </summary>
    [SwfAsset("Flash/BuildPanel.swf")]
    public class AbilityIconPlaceholder : SwfMovieClip {}

    public class AbilityTierLockedItem : SwfMovieClip
    {
        public UnlocksAtTextField UnlocksAtTF;

        public StarStrip Stars;

        public MinifigAbilityCurrentDescriptionTextField DescriptionTF;
    }

    /// <summary>
    /// Derives from SwfDelayedProgressBar rather than SwfMovieClip. Its fields fill, fillbar and bg
    /// are lowercase, unlike the other fields, and sit beside a Complete nine-slice.
    /// </summary>
    public class XpProgressBar : SwfDelayedProgressBar
    {
        public BarShardsReadyNineSlice Complete;
        
        public FillMaskNineSlice fill;
        
        public FillBarNineSlice fillbar;
        
        public BarBackerNineSlice bg;
    }

    public class BuildShardPlaceholder : SwfMovieClip {}

    public class BuildButton : SwfButtonSimple
    {
        public StandardButtonTextField TF;
    }

    public class CloseButton : SwfButtonSimple {}

    public class FindButton : SwfButtonSimple
    {
        public FindButtonTextField TF;
    }

    public class LockedPanelIcon : SwfMovieClip {}

    /// <summary>
    /// Groups the progress bar, the shard count text and the placeholder under the view's Shard
    /// field.
    /// </summary>
    public class ShardDataContainer : SwfMovieClip
    {
        public XpProgressBar ShardProgress;

        public ShardsTextField ShardsTF;

        public BuildShardPlaceholder ShardPlaceholder;
    }

    public class ShardPlaceholder : SwfMovieClip {}

    public class BarBackerNineSlice : SwfNineSlice {}

    public class BarShardsReadyNineSlice : SwfNineSlice {}

    /// <summary>
    /// Button background states carrying the path; no field in this file holds them.
    /// </summary>
    [SwfAsset("Flash/BuildPanel.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/BuildPanel.swf")]
    public class ButtonNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/BuildPanel.swf")]
    public class ButtonOnNineSlice : SwfNineSlice {}

    public class FillBarNineSlice : SwfNineSlice {}

    public class FillMaskNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/BuildPanel.swf")]
    public class GreenButtonOffNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/BuildPanel.swf")]
    public class GreenButtonOnNineSlice : SwfNineSlice {}

    public class PanelBackingNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/BuildPanel.swf")]
    public class SubtitleBackerNineSlice : SwfNineSlice {}
    
    public class StarContainer : SwfMovieClip
    {
        public StarFillContainer Fill;
    }

    public class StarFillContainer : SwfMovieClip {}

    /// <summary>
    /// Same seven-star shape as the Ability panel's StarStrip, but a separate class in this
    /// namespace.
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

    public class AbilityTextField : SwfTextfield {}

    public class AbilityTypeTextField : SwfTextfield {}

    public class FindButtonTextField : SwfTextfield {}

    public class MinifigAbilityCurrentDescriptionTextField : SwfTextfield {}

    public class ShardsTextField : SwfTextfield {}

    public class StandardButtonTextField : SwfTextfield {}
    
    public class UnlocksAtTextField : SwfTextfield {}
}
