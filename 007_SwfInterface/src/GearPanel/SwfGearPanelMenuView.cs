/*
 * Lays out the Gear panel. SwfGearPanelMenuView is a MenuView root whose fields hold typed
 * children: the gear icon, the used-by list, six stat rows, buttons, the unlock requirement and
 * backers. Each child class lists its own children in turn. Classes here are separate from
 * same-named ones in the other panel namespaces; StarStrip, for one, has no star fields here and
 * carries the SwfAsset path. Many classes carry the path without being held by any root field.
 * These include the button state containers and the recipe and used-by items, which form their own
 * small trees.
 */
using UserInterface;

namespace SwfInterface.GearPanel
{
    [SwfAsset("Flash/GearPanel.swf")]
    public class SwfGearPanelMenuView : MenuView
    {
        public GearIcon GearIcon;
        
        public UsedByContainer UsedBy;

        /// <summary>
        /// Six fixed stat rows, Stat01 to Stat06. Each GearDetailsStatsItem has title, amount and
        /// original amount fields, so a seventh row needs a new field.
        /// </summary>
        public GearDetailsStatsItem Stat01;

        public GearDetailsStatsItem Stat02;

        public GearDetailsStatsItem Stat03;

        public GearDetailsStatsItem Stat04;

        public GearDetailsStatsItem Stat05;

        public GearDetailsStatsItem Stat06;

        public GearItemTextField GearItemTF;

        public GearOwned OwnedCount;

        public CloseButton CloseBtn;

        public SidePanelTitleTextField TitleTF;

        /// <summary>
        /// Its class holds NameTF, typed CraftButtonCostTextField, and AmountTF.
        /// </summary>
        public CraftGearButton CraftBtn;

        public GearStandardButton RequestGearBtn;

        /// <summary>
        /// FindGearBtn and EquipBtn share the EquipGearButton type. RequestGearBtn uses
        /// GearStandardButton, which has the same single StandardButtonTextField child.
        /// </summary>
        public EquipGearButton FindGearBtn;

        public EquipGearButton EquipBtn;

        public GearUnlocksAt UnlocksAt;

        public PanelBackingNineSlice BG;

        /// <summary>
        /// StatModBacker and BGShadow are nine-slices held directly by the view, alongside BG.
        /// </summary>
        public DarkContainerNineSlice StatModBacker;

        public BGShadowNineSlice BGShadow;
    }

    public class CloseButton : SwfButtonSimple {}

    public class CraftGearButton : SwfButtonSimple
    {
        public CraftButtonCostTextField NameTF;

        public CraftButtonAmountTextField AmountTF;
    }

    public class EquipGearButton : SwfButtonSimple
    {
        public StandardButtonTextField TF;
    }

    public class GearStandardButton : SwfButtonSimple
    {
        public StandardButtonTextField TF;
    }

    /// <summary>
    /// Button state containers are movie clips here, not nine-slices. None is held by any field in
    /// this file.
    /// </summary>
    [SwfAsset("Flash/GearPanel.swf")]
    public class HighlightButtonOffStateContainer : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class HighlightButtonOnStateContainer : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class StandardButtonDisabledStateContainer : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class StandardButtonOffStateContainer : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class StandardButtonOnStateContainer : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class CraftableIcon : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class GearArrow : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class GearArrowShort : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class GearContinued : SwfMovieClip {}

    /// <summary>
    /// Holds a SideBarBackerFull, which holds its own title field and a PanelBackingNineSlice of
    /// the same type as the view's BG.
    /// </summary>
    [SwfAsset("Flash/GearPanel.swf")]
    public class GearCraftingPanel : SwfMovieClip
    {
        public SideBarBackerFull Backer;
    }

    [SwfAsset("Flash/GearPanel.swf")]
    public class GearCraftingPlaceholderLarge : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class GearCraftingPlaceholderSmall : SwfMovieClip {}

    public class GearDetailsStatsItem : SwfMovieClip
    {
        public StatsItemTitleTextField TitleTF;

        public StatsItemAmountTextField AmountTF;

        public StatsItemOriginalAmountTextField OriginalTF;
    }

    /// <summary>
    /// Pairs an animation clip with a container whose only child is an ItemPlaceholder.
    /// </summary>
    public class GearIcon : SwfMovieClip
    {
        public GearItemAnimation GearAnimation;
        
        public ItemPlaceholderContainer Placeholder;
    }

    public class GearItemAnimation : SwfMovieClip {}

    public class GearOwned : SwfMovieClip
    {
        public OwnedCountTextField TF;
    }

    [SwfAsset("Flash/GearPanel.swf")]
    public class GearStripes : SwfMovieClip {}

    /// <summary>
    /// Same three-field shape as the Ability panel's AbilityTierLockContainer, but here
    /// RequirementTypeTF is typed MinifigLevelTextField.
    /// </summary>
    public class GearUnlocksAt : SwfMovieClip
    {
        public UnlockRequiresTextField RequiresTF;

        public MinifigLevelTextField RequirementTypeTF;

        public LevelRequirementContainer Level;
    }

    [SwfAsset("Flash/GearPanel.swf")]
    public class LockedPanelIcon : SwfMovieClip {}

    public class ItemPlaceholder : SwfMovieClip {}

    public class ItemPlaceholderContainer : SwfMovieClip
    {
        public ItemPlaceholder ItemPlaceholder;
    }

    [SwfAsset("Flash/GearPanel.swf")]
    public class LargeSelectedCircle : SwfMovieClip {}

    public class LevelRequirementContainer : SwfMovieClip
    {
        public LevelRequirementTextField RequirementTF;
    }

    /// <summary>
    /// An empty SwfScrollableList subclass, held by UsedByContainer next to a HorizontalScrollBar.
    /// </summary>
    public class GearUsedByList : SwfScrollableList {}

    /// <summary>
    /// Same BG and Bar shape as the Ability panel's ScrollBar, declared separately in this
    /// namespace.
    /// </summary>
    public class HorizontalScrollBar : SwfMovieClip
    {
        public ScrollbarBG BG;

        public ScrollbarNineSlice Bar;
    }

    /// <summary>
    /// Carries the path and is held by no field. It holds power and level text, gear stripes,
    /// stars, a mask and a head clip. The stripes, stars, mask and head clip carry the path as
    /// well.
    /// </summary>
    [SwfAsset("Flash/GearPanel.swf")]
    public class UsedByItem : SwfMovieClip
    {
        public PowerTextField PowerTF;

        public LevelSmallTextField MinifigLevelTF;

        public GearStripes Gear;

        public StarStrip Stars;

        public MinifigMask MfMask;

        public MinifigHeadImageMovieClip MinifigHead;
    }

    [SwfAsset("Flash/GearPanel.swf")]
    public class MinifigMask : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class MinifigHeadImageMovieClip : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class QuestableIcon : SwfMovieClip {}

    /// <summary>
    /// The large recipe item holds only a placeholder and a selection circle. The small one below
    /// adds craftable, questable and continues markers and an arrow.
    /// </summary>
    [SwfAsset("Flash/GearPanel.swf")]
    public class RecipeGearItem : SwfMovieClip
    {
        public GearCraftingPlaceholderLarge Placeholder;
        
        public LargeSelectedCircle Selected;
    }

    [SwfAsset("Flash/GearPanel.swf")]
    public class RecipeGearItemSmall : SwfMovieClip
    {
        public CraftableIcon Craftable;

        public QuestableIcon Questable;

        public GearContinued Continues;

        /// <summary>
        /// The arrow here is a GearArrowNineSlice. The GearArrow and GearArrowShort movie clips are
        /// separate classes that no field holds.
        /// </summary>
        public GearArrowNineSlice Arrow;

        public GearCraftingPlaceholderSmall Placeholder;

        public SmallSelectedCircle Selected;
    }

    public class ScrollbarBG : SwfMovieClip {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class SideBarBackerFull : SwfMovieClip
    {
        public SidePanelTitleTextField TitleTF;

        public PanelBackingNineSlice BG;
    }

    public class BGShadowNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class ButtonNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class ButtonOnNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class CostBackerCompleteNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class CostBackerProgressNineSlice : SwfNineSlice {}

    public class DarkContainerNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class GearArrowNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class GearRecipeBGNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class GreenButtonOffNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class GreenButtonOnNineSlice : SwfNineSlice {}

    public class PanelBackingNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class RequirementBackerNineSlice : SwfNineSlice {}

    public class ScrollbarNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class SubtitleBackerNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class SubtitleBackerTallNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class SmallSelectedCircle : SwfMovieClip {}

    /// <summary>
    /// Unlike the other panels' StarStrip, this one declares no star fields.
    /// </summary>
    [SwfAsset("Flash/GearPanel.swf")]
    public class StarStrip : SwfMovieClip {}

    public class CraftButtonAmountTextField : SwfTextfield {}

    public class CraftButtonCostTextField : SwfTextfield {}

    public class GearItemTextField : SwfTextfield {}

    public class LevelRequirementTextField : SwfTextfield {}

    /// <summary>
    /// LevelSmallTextField and PowerTextField carry the path and are reached only through
    /// UsedByItem.
    /// </summary>
    [SwfAsset("Flash/GearPanel.swf")]
    public class LevelSmallTextField : SwfTextfield {}

    public class MinifigLevelTextField : SwfTextfield {}

    public class OwnedCountTextField : SwfTextfield {}

    [SwfAsset("Flash/GearPanel.swf")]
    public class PowerTextField : SwfTextfield {}

    public class SidePanelTitleTextField : SwfTextfield {}

    public class StandardButtonTextField : SwfTextfield {}

    public class StatsItemAmountTextField : SwfTextfield {}

    public class StatsItemOriginalAmountTextField : SwfTextfield {}

    public class StatsItemTitleTextField : SwfTextfield {}

    public class UnlockRequiresTextField : SwfTextfield {}
    
    public class UsedByTextField : SwfTextfield {}

    /// <summary>
    /// Groups the horizontal scroll bar, the used-by list and its label under the view's UsedBy
    /// field.
    /// </summary>
    public class UsedByContainer : SwfMovieClip
    {
        public HorizontalScrollBar ScrollBar;

        public GearUsedByList List;

        public UsedByTextField UsedByTF;
    }
}
