/*
 * Declares C# classes that mirror parts of the MinifigDetailsMenu.swf asset, each deriving from a
 * framework base such as SwfMovieClip, SwfButtonSimple, SwfTextfield or SwfNineSlice, and most
 * tagged with SwfAsset naming that file. Containment is expressed through public fields typed with
 * other classes here, so nested parts are reached by chained fields, for example
 * BottomLeftModule.StatsBar.Gear.GearScoreTF. The classes declare no methods or state of their
 * own, so any behaviour comes from their base classes. Several names here, such as StarStrip,
 * GearRanks or StatsButton, are also declared in other namespaces as separate types with different
 * fields.
 */
using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    /// <summary>
    /// Top-level menu view whose fields have the same names and mostly the same types as
    /// AbilitiesBar; only Bounds differs, a BoundsClip here and an AbilitiesBounds there.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class SwfMinifigDetailsMenuView : MenuView
    {
        public AbilityBGNineSlice BG;
        public AbilitiesRadio AbilitiesRadio;
        public BoundsClip Bounds;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class BottomBarButtonTextField : SwfTextfield
    {
    }

    /// <summary>
    /// Lower-left group: the StatsBar and ShardInfo displays, the LevelContainer, and four buttons
    /// that each pair a Notification with a StandardButtonTextField named TF.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class BottomLeftModule : SwfMovieClip
    {

        public StatsBar StatsBar;
        public ShardInfo ShardInfo;
        public LevelContainer LevelContainer;
        public RankUpButton RankUpBtn;
        public SmallFindButton FindBtn;
        public LevelUpButton LevelUpBtn;
        public ActivateButton ActivateBtn;
    }

    /// <summary>
    /// Lower-right group of two buttons and two popups; StatsBtn is the StatsButton of this
    /// namespace, which has a TF field, not the fieldless StatsButton declared in the PlayerProfile
    /// namespace.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class BottomRightModule : SwfMovieClip
    {

        public StatsButton StatsBtn;
        public TriviaButton TriviaBtn;
        public TriviaInfoPopup TriviaInfo;
        public StatsInfoPopup StatsInfo;
    }

    public class BoundsClip : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilitiesBar : SwfMovieClip
    {

        public AbilitiesRadio AbilitiesRadio;
        public AbilityBGNineSlice BG;
        public AbilitiesBounds Bounds;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilitiesBounds : SwfMovieClip
    {
    }

    /// <summary>
    /// Radio group type held both by the menu view and by AbilitiesBar.
    /// </summary>
    public class AbilitiesRadio : SwfRadio
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityBG : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityBG_Pressed : SwfMovieClip
    {
    }

    /// <summary>
    /// Check box whose On and Off children each hold their own AbilityClip named Item, so the
    /// ability art is held twice, once per state, as On.Item and Off.Item.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityCheckBox : SwfCheckBox
    {

        public Notification Notification;
        public AbilityLevelContainer Level;
        public AbilityOn On;
        public AbilityOffButton Off;
    }

    /// <summary>
    /// Holds two AbilityPlaceholder slots at different depths: LockedPlaceholder directly, and
    /// another inside Ready as Ready.Placeholder.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityClip : SwfMovieClip
    {

        public AbilityIconContainer Ready;
        public GlowMovieClip Glow;
        public AbilityPlaceholder LockedPlaceholder;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityIconContainer : SwfMovieClip
    {

        public AbilityPlaceholder Placeholder;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityLevelContainer : SwfMovieClip
    {

        public AbilityRankSmallTextField LevelTF;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityPlaceholder : SwfMovieClip
    {
    }

    /// <summary>
    /// Delayed progress bar built from four nine-slice parts; ShardInfo.ShardProgress is the field
    /// here that holds one.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class XpProgressBar : SwfDelayedProgressBar
    {

        public BarShardsReadyNineSlice Complete;
        public FillMaskNineSlice fill;
        public FillBarNineSlice fillbar;
        public BarBackerNineSlice bg;
    }

    /// <summary>
    /// Unlike AbilityOn, this off state is a button and carries both a BG and a BG_Pressed
    /// background, while AbilityOn has only BG_Pressed.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityOffButton : SwfButtonSimple
    {

        public AbilityClip Item;
        public AbilityBG BG;
        public AbilityBG_Pressed BG_Pressed;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityOn : SwfMovieClip
    {

        public AbilityClip Item;
        public AbilityBG_Pressed BG_Pressed;
    }

    /// <summary>
    /// ActivateButton, CombineGearButton, LevelUpButton, RankUpButton and SmallFindButton all
    /// declare the same two fields, Notification and TF, yet are distinct types, so a field typed
    /// with one cannot hold another.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class ActivateButton : SwfButtonSimple
    {

        public Notification Notification;
        public StandardButtonTextField TF;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class ArrowLeftButton : SwfButtonSimple
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class ArrowRightButton : SwfButtonSimple
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class CombineGearButton : SwfButtonSimple
    {

        public Notification Notification;
        public StandardButtonTextField TF;
    }

    /// <summary>
    /// Button wrapping one GearPip, whose Placeholder is an ItemPlaceholder slot, plus a
    /// GearAnimationContainer child.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GearPipButton : SwfButtonSimple
    {

        public GearPip GearPip;
        public GearAnimationContainer Animation;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class HighlightButtonOffStateContainer : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class HighlightButtonOnStateContainer : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class LevelUpButton : SwfButtonSimple
    {

        public Notification Notification;
        public StandardButtonTextField TF;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class RankUpButton : SwfButtonSimple
    {

        public Notification Notification;
        public StandardButtonTextField TF;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class SmallFindButton : SwfButtonSimple
    {

        public Notification Notification;
        public StandardButtonTextField TF;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class StandardButtonDisabledStateContainer : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class StandardButtonOffStateContainer : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class StandardButtonOnStateContainer : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class StatsButton : SwfButtonSimple
    {

        public BottomBarButtonTextField TF;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GlowMovieClip : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GearRanks : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GearAnimationContainer : SwfMovieClip
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GearContainer : SwfMovieClip
    {

        public GearTextField GearTF;
        public GearScoreTextField GearScoreTF;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GearPip : SwfMovieClip
    {

        public ItemPlaceholder Placeholder;

    }

    /// <summary>
    /// Six pip buttons numbered from 1, GearPip1 to GearPip6, unlike the zero-based fields of
    /// StatsInfoPopup; a zero-based index i maps by name to GearPip(i+1), so index 5 is GearPip6.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GearPips : SwfMovieClip
    {
        public GearPipButton GearPip1;
        public GearPipButton GearPip2;
        public GearPipButton GearPip3;
        public GearPipButton GearPip4;
        public GearPipButton GearPip5;
        public GearPipButton GearPip6;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class ItemPlaceholder : SwfMovieClip
    {
    }

    /// <summary>
    /// Uses AbilityBGNineSlice for BG, the same background type held by ShardInfo, AbilitiesBar and
    /// the menu view.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class LevelContainer : SwfMovieClip
    {

        public LevelTextField LevelTF;
        public LevelTitleTextField LevelTitleTF;
        public AbilityBGNineSlice BG;
    }


    /// <summary>
    /// Badge type held by AbilityCheckBox and by the five standard buttons; its only field is TF.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class Notification : SwfNotificationClip
    {

        public NotificationTextField TF;
    }

    /// <summary>
    /// Combines a seven-star StarStrip, the text field ShardsText.ShardsTF, and an XpProgressBar
    /// named ShardProgress, over an AbilityBGNineSlice background.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class ShardInfo : SwfMovieClip
    {
        public StarStrip Stars;
        public ShardsTextContainer ShardsText;
        public XpProgressBar ShardProgress;
        public AbilityBGNineSlice BG;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class ShardsTextContainer : SwfMovieClip
    {

        public ShardsTextField ShardsTF;
    }

    public class AbilityBGNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class BarBackerNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class BarShardsReadyNineSlice : SwfNineSlice
    {
    }

    /// <summary>
    /// ButtonDisabledNineSlice, GreenButtonOffNineSlice and GreenButtonOnNineSlice are declared
    /// again in the PvpSelectionMenu namespace as separate types tagged with that menu's asset
    /// path.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class ButtonNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class ButtonOnNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class FillBarNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class FillMaskNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GreenButtonOffNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GreenButtonOnNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class UltimateBGNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class UltimateBGPressedNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class StarContainer : SwfMovieClip
    {

        public StarFillContainer Fill;
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class StarFillContainer : SwfMovieClip
    {
    }

    /// <summary>
    /// Seven StarContainer fields numbered Star1 to Star7, each with a StarFillContainer as Fill;
    /// the PvpLeaderboardMenu namespace has its own fieldless StarStrip, so the two are not
    /// interchangeable.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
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

    /// <summary>
    /// Holds the power count text, a GearContainer with GearTF and GearScoreTF, and the GearRanks
    /// type of this namespace, which is distinct from the one in PvpLeaderboardMenu.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class StatsBar : SwfMovieClip
    {

        public PowerCountTextField PowerCountTF;
        public GearContainer Gear;
        public GearRanks GearRank;
    }

    /// <summary>
    /// Three value fields and three title fields, both numbered 0 to 2; a stat at zero-based
    /// position 2 maps by name to StatTitleTF2 and StatValueTF2.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class StatsInfoPopup : SwfMovieClip
    {
        public StatInfoValueTextField StatValueTF0;
        public StatInfoValueTextField StatValueTF1;
        public StatInfoValueTextField StatValueTF2;
        public StatInfoTitleTextField StatTitleTF0;
        public StatInfoTitleTextField StatTitleTF1;
        public StatInfoTitleTextField StatTitleTF2;
    }

    /// <summary>
    /// The text field types from here down add no members; each exists as its own type tagged with
    /// this asset path and is used as a field type above, for example LevelTF in LevelContainer.
    /// </summary>
    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class AbilityRankSmallTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GearScoreTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class GearTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class LevelTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/MinifigDetailsMenu.swf")]
    public class LevelTitleTextField : SwfTextfield
    {
    }
}
