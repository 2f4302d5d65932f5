/*
 * Declares the part types the level-up panel view holds, mostly memberless subclasses of
 * SwfMovieClip, SwfButtonSimple, SwfScrollableList or SwfNineSlice that give each part its own
 * type. Containers nest: LevelingWidget holds a LevelSelectorAnim, whose Btn is a
 * LevelSelectorButton holding a DragInstruction and a LevelRequirementContainer. Only StatListItem
 * and the five button nine-slices carry the SwfAsset attribute for Flash/LevelUpPanel.swf.
 */
using UserInterface;
using SwfInterface;

namespace SwfInterface.LevelUpPanel
{
    /// <summary>
    /// This BigRankButton is a distinct type from the one in SwfInterface.RankUpPanel and lacks
    /// that type's CenteredTF field.
    /// </summary>
    public class BigRankButton : SwfButtonSimple
    {
        public BigButtonCostExtTextField CostTF;
        public BigButtonTextField TF;
    }

    public class CloseButton : SwfButtonSimple
    {
    	
    }

    public class LevelingWidgetDecrementButton : SwfButtonSimple
    {
    	
    }
    
    public class LevelingWidgetIncrementButton : SwfButtonSimple
    {
    	
    }
    
    /// <summary>
    /// LevelSelectorButton is reached from the panel as LevelWidget.Handle.Btn, two levels down.
    /// </summary>
    public class LevelSelectorButton : SwfButtonSimple
    {
        public DragInstruction Instruction;
        public LevelRequirementContainer Level;
    }

    public class DragInstruction : SwfMovieClip
    {
        public DragInstructionTextField TF;
    }

    public class InsufficientXPContainer : SwfMovieClip
    {
        public InsufficientItemsTextField InsufficientTF;
        public DarkBackerNineSlice BG;
    }

    public class LevelBase : SwfMovieClip
    {
    	
    }

    public class LevelingWidget : SwfMovieClip
    {
        public LevelSelectorAnim Handle;
        /// <summary>
        /// Bounds and Requested share the LevelProgressRequested type, so both expose the same
        /// members.
        /// </summary>
        public LevelProgressRequested Bounds;
        public XpUsedTextField XpUsedTF;
        public XpUsedAmountTextField XpUsedAmountTF;
        /// <summary>
        /// MaxLevelTextContainer is also the type of MaxLevelContainer.MaxLevel, so both places
        /// show a MaxTF and a LevelTF.
        /// </summary>
        public MaxLevelTextContainer MaxLevel;
        /// <summary>
        /// IncreaseBtn and ReduceBtn each have their own memberless button type, so they can be
        /// told apart by type.
        /// </summary>
        public LevelingWidgetIncrementButton IncreaseBtn;
        public LevelingWidgetDecrementButton ReduceBtn;
        public LevelProgressCurrent Current;
        public LevelProgressRequested Requested;
        public LevelPotentialNineSlice Potential;
        public LevelBase Base;
    }

    public class LevelProgressCurrent : SwfMovieClip
    {
    	
    }

    public class LevelProgressRequested : SwfMovieClip
    {
    	
    }

    /// <summary>
    /// LevelRequirementContainer is reused by LevelSelectorButton, LevelUpContainer and
    /// MaxLevelContainer, each through a field named Level.
    /// </summary>
    public class LevelRequirementContainer : SwfMovieClip
    {
        public LevelRequirementTextField TF;
    }

    public class LevelSelectorAnim : SwfMovieClip
    {
        public LevelSelectorButton Btn;
    }

    public class LevelUpContainer : SwfMovieClip
    {
        public LevelUpTitleTextField TitleTF;
        public LevelRequirementContainer Level;
    }

    public class LevelUpList : SwfScrollableList
    {
    	
    }

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class StatListItem : SwfMovieClip
    {
        /// <summary>
        /// StatListItem's three fields have the same names and type names as RankUpListItem's in
        /// the RankUpPanel namespace.
        /// </summary>
        public RankUpItemTitleTextField TitleTF;
        public RankUpItemStatTextField StatTF;
        public RankUpItemStatAddedTextField AddedTF;
    }

    public class MaxLevelContainer : SwfMovieClip
    {
        public MaxLevelTitleTextField TitleTF;
        public MaxLevelTipTextField TipTF;
        public MaxLevelTextContainer MaxLevel;
        public LevelRequirementContainer Level;
    }

    public class MaxLevelTextContainer : SwfMovieClip
    {
        public MaxTextField MaxTF;
        public MaxLevelTextField LevelTF;
    }

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class ButtonNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class ButtonOnNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class ButtonSmallNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class ButtonSmallOnNineSlice : SwfNineSlice
    {
    }
}
