/*
 * Binds parts of PvpSelectionMenu.swf, centred on PvpCardMovieClip, a card with a fight button,
 * name, rank and power text and their titles, a badge, an avatar and the same
 * five-minifig-plus-set-item slot layout as a leaderboard row. The remaining classes are fieldless
 * nine-slice, placeholder and text field types, each tagged with this menu's asset path. Several
 * share names with types in the MinifigDetailsMenu and PvpLeaderboardMenu namespaces, such as
 * ButtonDisabledNineSlice, SetItemPlaceholder or RankTextField, but are distinct types tied to
 * this namespace. Because they declare no methods, any behaviour comes from the framework bases.
 */
using UserInterface;

namespace SwfInterface.PvpSelectionMenu
{

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class PvpCardMovieClip : SwfMovieClip
    {

        /// <summary>
        /// FightBtn is the only button field the card holds.
        /// </summary>
        public FightButton FightBtn;
        public EnemyNameTextField NameTF;
        public EnemyRankTextField RankTF;
        public EnemyPowerTextField PowerTF;
        public EnemyPowerTitleTextField PowerTitleTF;
        public EnemyRankTitleTextField RankTitleTF;
        public BadgeIconSmallMovieClip BadgeIcon;
        public PlayerAvatarIcon Avatar;
        /// <summary>
        /// Slots are numbered from zero, so the fifth slot is Minifig4; SetItem has the same clip
        /// type but sits outside that numbering.
        /// </summary>
        public MinifigSetItemMovieClip Minifig0;
        public MinifigSetItemMovieClip Minifig1;
        public MinifigSetItemMovieClip Minifig2;
        public MinifigSetItemMovieClip Minifig3;
        public MinifigSetItemMovieClip Minifig4;
        public MinifigSetItemMovieClip SetItem;
        public EnemyRankBacker RankBacker;
    }

    /// <summary>
    /// These button nine-slices repeat MinifigDetailsMenu names but belong to this namespace, so a
    /// field typed with one cannot hold the other.
    /// </summary>
    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class ButtonDisabledNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class CardBackerNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class CooldownBackerNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class GreenButtonOffNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class GreenButtonOnNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class RefreshBackerNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class SlimBlueBtnNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class SlimBlueBtnPressedNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class SlimGreyBtnNineSlice : SwfNineSlice
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class TextBackerNineSlice : SwfNineSlice
    {
    }

    /// <summary>
    /// Placeholder types with the same names as those in PvpLeaderboardMenu, declared again here
    /// against this menu's asset path.
    /// </summary>
    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class SetItemPlaceholder : SwfMovieClip
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class SetTalismanPlaceholder : SwfMovieClip
    {
    }

    /// <summary>
    /// The text field types from here down add no members; they differ from one another only as
    /// types.
    /// </summary>
    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class BattleAgainInTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class BottomButtonTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class CooldownTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class EnemyNameTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class EnemyPowerTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class EnemyPowerTitleTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class EnemyRankTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class EnemyRankTitleTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class LevelMinifigTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class PayoutTimerTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class PowerTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class PowerTitleTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class RankTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class RankTitleTextField : SwfTextfield
    {
    }

    /// <summary>
    /// RefreshBtnTextField and RefreshButtonTextField are two separate types despite the similar
    /// names, and neither converts to the other.
    /// </summary>
    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class RefreshBtnTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class RefreshButtonTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class RemainingAttemptsTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class RewardsPayoutTitleTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class SeeAllBtnTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class StandardButtonTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class TierTextField : SwfTextfield
    {
    }

    [SwfAsset("Flash/PvpSelectionMenu.swf")]
    public class TimerTextField : SwfTextfield
    {
    }
}
