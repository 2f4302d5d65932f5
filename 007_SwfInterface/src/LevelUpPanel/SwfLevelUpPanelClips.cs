/*
 * Declares clip, nine-slice and text field classes for the level-up panel; no MenuView root
 * appears here. Only StatsContainer and XpStash declare children; the rest are empty subclasses
 * identified by type alone. The classes carrying the SwfAsset path, the button and backer
 * nine-slices and the rank-up item text fields, are held by no field in this file.
 */
using UserInterface;

namespace SwfInterface.LevelUpPanel
{
    public class DarkBackerNineSlice : SwfNineSlice {}

    public class DarkContainerNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class GreenButtonOffNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class GreenButtonOnNineSlice : SwfNineSlice {}

    public class LevelPotentialNineSlice : SwfNineSlice {}

    public class PanelBackingNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class RequirementBackerNineSlice : SwfNineSlice {}

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class XPBackerNineSlice : SwfNineSlice {}

    /// <summary>
    /// StatList is typed LevelUpList. StatModBacker has the same name as the Gear panel view's
    /// field but uses this namespace's DarkContainerNineSlice.
    /// </summary>
    public class StatsContainer : SwfMovieClip
    {
        public LevelUpList StatList;

        public DarkContainerNineSlice StatModBacker;
    }

    public class BigButtonCostExtTextField : SwfTextfield {}

    public class BigButtonTextField : SwfTextfield {}

    public class DragInstructionTextField : SwfTextfield {}

    public class InsufficientItemsTextField : SwfTextfield {}

    public class LevelRequirementTextField : SwfTextfield {}

    public class LevelUpSubtitleTextField : SwfTextfield {}

    public class LevelUpTitleTextField : SwfTextfield {}

    public class MaxLevelTextField : SwfTextfield {}

    public class MaxLevelTipTextField : SwfTextfield {}

    public class MaxLevelTitleTextField : SwfTextfield {}

    public class MaxTextField : SwfTextfield {}

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class RankUpItemStatAddedTextField : SwfTextfield {}

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class RankUpItemStatTextField : SwfTextfield {}

    [SwfAsset("Flash/LevelUpPanel.swf")]
    public class RankUpItemTitleTextField : SwfTextfield {}

    public class SidePanelTitleTextField : SwfTextfield {}

    public class XpUnusedAmountTextField : SwfTextfield {}

    public class XpUsedAmountTextField : SwfTextfield {}

    public class XpUsedTextField : SwfTextfield {}

    /// <summary>
    /// Holds the subtitle and the unused XP amount. The XpUsed text field classes above are not
    /// among its children.
    /// </summary>
    public class XpStash : SwfMovieClip
    {
        public LevelUpSubtitleTextField SubtitleTF;

        public XpUnusedAmountTextField XpAmountTF;
    }
}
