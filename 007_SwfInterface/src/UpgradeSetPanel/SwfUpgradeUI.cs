/*
 * Declares the set-upgrade panel's part types, most of them memberless subclasses of SwfMovieClip,
 * SwfButtonSimple, SwfNineSlice or SwfTextfield that give each part its own type. Three star
 * strips share one shape, seven numbered slots each holding a container with a Fill, in full-size,
 * small and small-locked variants. AbilityTierListItem rows carry both small strips plus a
 * CurrentTag, and ShardDataContainer combines an XpProgressBar with a placeholder and a text
 * field. Many types repeat names from the RankUpPanel namespace, but they are distinct types here.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.UpgradeSetPanel
{
    /// <summary>
    /// AbilityIcon and ShardDataContainer both hold a ShardPlaceholder, so a member added to
    /// ShardPlaceholder appears in both.
    /// </summary>
    public class AbilityIcon : SwfMovieClip
    {
        public ShardPlaceholder Placeholder;
    }

    /// <summary>
    /// Has the same four nine-slice layout as RankUpPanel's XpProgressBar, over
    /// SwfDelayedProgressBar. The two are separate types and must be changed apart.
    /// </summary>
    public class XpProgressBar : SwfDelayedProgressBar
    {
        public BarShardsReadyNineSlice Complete;
        public FillMaskNineSlice fill;
        public FillBarNineSlice fillbar;
        public BarBackerNineSlice bg;
    }

    /// <summary>
    /// BuildButton has the same shape as RankUpPanel's BigRankButton, but its CostTF is a
    /// BigButtonCostTextField rather than a BigButtonCostExtTextField.
    /// </summary>
    public class BuildButton : SwfButtonSimple
    {
        public BigButtonCostTextField CostTF;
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

    public class SeeMoreOffButton : SwfButtonSimple
    {
        
    }

    public class SeeMoreOnButton : SwfButtonSimple
    {
        
    }

    /// <summary>
    /// SeeMoreCheckBox derives from SwfCheckBox and holds one memberless SwfButtonSimple subclass
    /// for each of On and Off.
    /// </summary>
    public class SeeMoreCheckBox : SwfCheckBox
    {
        public SeeMoreOnButton On;
        public SeeMoreOffButton Off;
    }

    public class ListEndDivider : SwfMovieClip
    {
        
    }

    public class EffectIconsContainer : SwfMovieClip
    {
        
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class LockedPanelIcon : SwfMovieClip
    {
    	
    }

    /// <summary>
    /// Each tier item carries a description, a next-rank field, both small star strips and a
    /// CurrentTag.
    /// </summary>
    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class AbilityTierListItem : SwfMovieClip
    {
        public MinifigAbilityCurrentDescriptionTextField DescriptionTF;
        public NextRankTextField NextRankTF;
        public StarStripSmall Stars;
        /// <summary>
        /// Stars and StarsLocked are both fields of every tier item, typed by the small and the
        /// small-locked strips respectively.
        /// </summary>
        public StarStripSmallLocked StarsLocked;
        public CurrentTag Current;
    }

    public class AbilityTiersList : SwfScrollableList
    {
    }

    public class ScrollBar : SwfMovieClip
    {
        public ScrollbarBG BG;
        public ScrollbarNineSlice Bar;
    }

    public class ScrollbarBG : SwfMovieClip
    {
    	
    }

    /// <summary>
    /// ShardDataContainer declares the same three parts as RankUpPanel's, but in a different order
    /// and with this namespace's types.
    /// </summary>
    public class ShardDataContainer : SwfMovieClip
    {
        public XpProgressBar ShardProgress;
        public ShardsTextField ShardsTF;
        public ShardPlaceholder ShardPlaceholder;
    }

    public class ShardPlaceholder : SwfMovieClip
    {
    	
    }

    public class BarBackerNineSlice : SwfNineSlice
    {
    }

    public class BarShardsReadyNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class ButtonNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class ButtonOnNineSlice : SwfNineSlice
    {
    }

    public class FillBarNineSlice : SwfNineSlice
    {
    }

    public class FillMaskNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class GreenButtonOffNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class GreenButtonOnNineSlice : SwfNineSlice
    {
    }

    public class PanelBackingNineSlice : SwfNineSlice
    {
    }

    public class ScrollbarNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class SubtitleBackerNineSlice : SwfNineSlice
    {
        
    }

    /// <summary>
    /// StarContainer, StarContainerSmall and StarContainerSmallLocked each hold one Fill of a
    /// matching fill type. Only the small and small-locked variants carry the asset attribute.
    /// </summary>
    public class StarContainer : SwfMovieClip
    {
        public StarFillContainer Fill;
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class StarContainerSmall : SwfMovieClip
    {
        public StarFillContainerSmall Fill;
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class StarContainerSmallLocked : SwfMovieClip
    {
        public StarFillContainerSmallLocked Fill;
    }

    public class StarFillContainer : SwfMovieClip
    {
    	
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class StarFillContainerSmall : SwfMovieClip
    {
    	
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class StarFillContainerSmallLocked : SwfMovieClip
    {
    	
    }

    /// <summary>
    /// StarStrip has seven fixed slots, Star1 to Star7, as in RankUpPanel's StarStrip, and the two
    /// small strips below repeat that count with their own container types.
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

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class StarStripSmall : SwfMovieClip
    {
        public StarContainerSmall Star1;
        public StarContainerSmall Star2;
        public StarContainerSmall Star3;
        public StarContainerSmall Star4;
        public StarContainerSmall Star5;
        public StarContainerSmall Star6;
        public StarContainerSmall Star7;
    }

    /// <summary>
    /// StarStripSmallLocked mirrors StarStripSmall slot for slot, swapping in the locked container
    /// type.
    /// </summary>
    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class StarStripSmallLocked : SwfMovieClip
    {
        public StarContainerSmallLocked Star1;
        public StarContainerSmallLocked Star2;
        public StarContainerSmallLocked Star3;
        public StarContainerSmallLocked Star4;
        public StarContainerSmallLocked Star5;
        public StarContainerSmallLocked Star6;
        public StarContainerSmallLocked Star7;
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class StatusEffectIcon : SwfMovieClip
    {
    }

    /// <summary>
    /// StatusEffectItem carries the asset attribute and wraps one StatusEffectIcon, which carries
    /// the attribute too.
    /// </summary>
    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class StatusEffectItem : SwfMovieClip
    {
        public StatusEffectIcon Icon;
    }

    /// <summary>
    /// CurrentTag holds the CurrentTextField that AbilityTierListItem reaches through its Current
    /// field.
    /// </summary>
    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class CurrentTag : SwfMovieClip
    {
        public CurrentTextField TF;
    }

    /// <summary>
    /// AbilityTextField and AbilityTypeTextField type the view's AbilityTitleTF and AbilityTypeTF
    /// fields.
    /// </summary>
    public class AbilityTextField : SwfTextfield
    {
    	
    }

    public class AbilityTypeTextField : SwfTextfield
    {
    	
    }

    /// <summary>
    /// BigButtonCostTextField is BuildButton's cost field type in this namespace.
    /// </summary>
    public class BigButtonCostTextField : SwfTextfield
    {
    	
    }

    public class BigButtonTextField : SwfTextfield
    {
    	
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class CurrentTextField : SwfTextfield
    {
        
    }

    /// <summary>
    /// FindButtonTextField types both FindButton.TF and BuildButton.CenteredTF.
    /// </summary>
    public class FindButtonTextField : SwfTextfield
    {
    	
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class MinifigAbilityCurrentDescriptionTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class NextRankTextField : SwfTextfield
    {
    }

    public class ShardsTextField : SwfTextfield
    {
    	
    }

    [SwfAsset("Flash/UpgradeSetPanel.swf")]
    public class StandardButtonTextField : SwfTextfield
    {
    	
    }
}
