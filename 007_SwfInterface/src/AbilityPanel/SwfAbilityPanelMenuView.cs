/*
 * Lays out the Ability panel as a tree of typed members. SwfAbilityPanelMenuView is the MenuView
 * root, and each of its public fields holds a child whose class declares its own children, down to
 * text fields, nine-slices and buttons. No class has behaviour; the structure lives only in field
 * types and names. The root carries the SwfAsset path. The other classes with that path, such as
 * AbilityTierListItem, the status-effect items and the button nine-slices, are not reached from
 * any root field. Every class without the path is reached through the root's fields.
 */
using UserInterface;

namespace SwfInterface.AbilityPanel
{
    [SwfAsset("Flash/AbilityPanel.swf")]
    public class SwfAbilityPanelMenuView : MenuView
    {
        public MaxLevelContainer Complete;
        
        /// <summary>
        /// UnlockCondition and LevelUpCondition use different classes. AbilityTierLockedItem groups
        /// gear, level, unlocks-at, star and description fields. AbilityTierLockContainer groups
        /// requirement text and a level container.
        /// </summary>
        public AbilityTierLockedItem UnlockCondition;
        
        /// <summary>
        /// The field has the same name as its type; that ScrollBar holds a background clip and a
        /// nine-slice bar.
        /// </summary>
        public ScrollBar ScrollBar;
        
        public CostPlaceholder CostItem;
        
        public AbilityTextField AbilityTitleTF;
        
        public AbilityTypeTextField AbilityTypeTF;
        
        /// <summary>
        /// A SwfCheckBox subclass with separate On and Off button children rather than one toggling
        /// button.
        /// </summary>
        public SeeMoreCheckBox SeeMoreBtn;
        
        public LockedPanelIcon AbilityLock;
        
        /// <summary>
        /// Typed AbilityItemPanel, which holds two placeholder clips of the same type.
        /// </summary>
        public AbilityItemPanel AbilityIcon;
        
        public EffectIconsContainer Effects;
        
        public AbilityBG AbilityBG;
        
        public AbilityTierLockContainer LevelUpCondition;
        
        /// <summary>
        /// FindBtn's class holds only a long label field, while UpgradeBtn's holds both a cost
        /// field and a label field.
        /// </summary>
        public FindMaterialsButton FindBtn;
        
        public UpgradeAbilityButton UpgradeBtn;
        
        public CloseButton CloseBtn;
        
        public ListEndDivider ListEndDivider;
        
        /// <summary>
        /// An empty SwfScrollableList subclass; it declares no children of its own.
        /// </summary>
        public AbilityTiersList TiersList;
        
        public PanelBackingNineSlice BG;
    }

    public class AbilityBG : SwfMovieClip {}

    public class AbilityItemPanel : SwfMovieClip
    {
        /// <summary>
        /// Placeholder and PlaceholderLocked share the AbilityPlaceholder type, so only the field
        /// names tell them apart.
        /// </summary>
        public AbilityPlaceholder Placeholder;

        public AbilityPlaceholder PlaceholderLocked;
    }

    public class AbilityPlaceholder : SwfMovieClip {}

    public class AbilityTierLockContainer : SwfMovieClip
    {
        public UnlockRequiresTextField RequiresTF;
        
        public AbilityRequirementTypeTextField RequirementTypeTF;
        
        public LevelRequirementContainer Level;
    }

    public class AbilityTierLockedItem : SwfMovieClip
    {
        public GearUnlockTextField GearTF;
        
        public GearScoreTextField GearScoreTF;
        
        public LevelUnlockTextField LevelTF;
        
        public LevelTextField LevelScoreTF;
        
        public UnlocksAtTextField UnlocksAtTF;
        
        /// <summary>
        /// A strip of seven fixed star fields, declared further down.
        /// </summary>
        public StarStrip Stars;
        
        public MinifigAbilityCurrentDescriptionTextField DescriptionTF;
    }

    public class CloseButton : SwfButtonSimple {}

    public class FindMaterialsButton : SwfButtonSimple
    {
        public BigButtonLongTextField TF;
    }

    public class SeeMoreOffButton : SwfButtonSimple {}

    public class SeeMoreOnButton : SwfButtonSimple {}

    public class SeeMoreCheckBox : SwfCheckBox
    {
        public SeeMoreOnButton On;
        
        public SeeMoreOffButton Off;
    }

    public class UpgradeAbilityButton : SwfButtonSimple
    {
        public BigButtonCostExtTextField CostTF;

        public BigButtonTextField TF;
    }

    public class CooldownIcon : SwfMovieClip
    {
        public AbilityCooldownCountTextField CountTF;
    }

    /// <summary>
    /// Carries the view's SwfAsset path, yet no field of SwfAbilityPanelMenuView holds it. Its
    /// Current child is a CurrentTag, whose TF is a CurrentTextField; both carry the same path.
    /// </summary>
    [SwfAsset("Flash/AbilityPanel.swf")]
    public class AbilityTierListItem : SwfMovieClip
    {
        public MinifigAbilityCurrentDescriptionTextField CurrentDescriptionTF;
       
       public MinifigAbilityTierDescriptionTextField TierDescriptionTF;

       public LevelSmallTextField AbilityRankTF;

       public NextLevelTextField NextLevelTF;

       public CurrentTag Current;
    }

    public class AbilityTiersList : SwfScrollableList {}

    /// <summary>
    /// Off/On pairs and a disabled state for button backgrounds, all carrying the path and none
    /// held by a field in this file.
    /// </summary>
    [SwfAsset("Flash/AbilityPanel.swf")]
    public class BlueButtonOffNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class BlueButtonOnNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice {}

    public class CostPlaceholder : SwfMovieClip {}

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class CurrentTag : SwfMovieClip
    {
        public CurrentTextField TF;
    }

    public class ListEndDivider : SwfMovieClip {}

    /// <summary>
    /// Holds only the cooldown icon; StatusEffectItem, declared later, is not one of its children.
    /// </summary>
    public class EffectIconsContainer : SwfMovieClip
    {
        public CooldownIcon Cooldown;
    }

    public class LockedPanelIcon : SwfMovieClip {}

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class CurrentTextField : SwfTextfield {}

    public class ScrollBar : SwfMovieClip
    {
        public ScrollbarBG BG;

        public ScrollbarNineSlice Bar;
    }

    public class ScrollbarBG : SwfMovieClip {}

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class GreenButtonOffNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class GreenButtonOnNineSlice : SwfNineSlice {}

    public class PanelBackingNineSlice : SwfNineSlice {}
    
    public class StarContainer : SwfMovieClip
    {
        public StarFillContainer Fill;
    }

    public class StarFillContainer : SwfMovieClip {}

    /// <summary>
    /// The star count is fixed by the fields Star1 to Star7, each a StarContainer with a Fill
    /// child. A different count means adding or removing fields here.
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

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class RequirementBackerNineSlice : SwfNineSlice {}

    public class ScrollbarNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class StatusEffectIcon : SwfMovieClip {}

    /// <summary>
    /// Reached by no field in this file; its Icon child is a StatusEffectIcon, which also carries
    /// the path.
    /// </summary>
    [SwfAsset("Flash/AbilityPanel.swf")]
    public class StatusEffectItem : SwfMovieClip
    {
        public StatusEffectIcon Icon;
    }

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class SubtitleBackerNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/AbilityPanel.swf")]
    public class UltimateBGNineSlice : SwfNineSlice {}

    public class LevelRequirementContainer : SwfMovieClip
    {
        public LevelRequirementTextField RequirementTF;
    }

    /// <summary>
    /// Text field classes from here to the end are empty SwfTextfield subclasses and differ only by
    /// type.
    /// </summary>
    public class AbilityCooldownCountTextField : SwfTextfield {}

    public class AbilityRequirementTypeTextField : SwfTextfield {}

    public class AbilityTextField : SwfTextfield {}

    public class AbilityTypeTextField : SwfTextfield {}

    public class BigButtonCostExtTextField : SwfTextfield {}

    public class BigButtonLongTextField : SwfTextfield {}

    public class BigButtonTextField : SwfTextfield {}

    public class GearScoreTextField : SwfTextfield {}
}
