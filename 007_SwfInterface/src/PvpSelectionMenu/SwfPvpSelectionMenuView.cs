/*
 * Declares a tree of view classes for the PvP selection menu. Every class but one is marked with
 * SwfAsset naming the same Flash/PvpSelectionMenu.swf path. The classes hold one another through
 * public fields: the menu view reaches the tiled underlay, while module classes such as
 * BannerModule, BottomLeftModule and TeamsModule gather buttons, text fields, tags and the
 * opponents list. None of the types declares a method or a field initializer, so every field stays
 * null until something assigns it.
 */
using UserInterface;

namespace SwfInterface.PvpSelectionMenu
{
        /// <summary>
        /// Derives from UserInterface.MenuView. The global:: prefix makes lookup start at the
        /// global namespace, so no nearer type or namespace with the same name can capture the base
        /// class.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class SwfPvpSelectionMenuView : global::UserInterface.MenuView
        {
            /// <summary>
            /// This is the only field of the menu view. Its type, TiledBackground, is the one class
            /// in this file declared without SwfAsset.
            /// </summary>
            public global::SwfInterface.PvpSelectionMenu.TiledBackground UnderlayBG;
        }

        /// <summary>
        /// Groups the player's standing into one clip. It holds the banner, rank backer, badge
        /// icon, rank, power and tier texts, the payout title and timer, and the see-rewards
        /// button, each reached by its own field name.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class BannerModule : SwfMovieClip
        {
            public global::SwfInterface.PvpSelectionMenu.BannerMovieClip Banner;
            public global::SwfInterface.PvpSelectionMenu.RankBacker RankBacker;
            public global::SwfInterface.PvpSelectionMenu.BadgeIconMovieClip BadgeIcon;
            public global::SwfInterface.PvpSelectionMenu.RankTextField RankTF;
            public global::SwfInterface.PvpSelectionMenu.PowerTextField PowerTF;
            public global::SwfInterface.PvpSelectionMenu.RewardsPayoutTitleTextField PayoutTitleTF;
            public global::SwfInterface.PvpSelectionMenu.PayoutTimerTextField PayoutTimerTF;
            public global::SwfInterface.PvpSelectionMenu.PowerTitleTextField PowerTitleTF;
            public global::SwfInterface.PvpSelectionMenu.RankTitleTextField RankTitleTF;
            public global::SwfInterface.PvpSelectionMenu.TierTextField TierTF;
            public global::SwfInterface.PvpSelectionMenu.SeeRewardsButton SeeRewardsBtn;
        }

        /// <summary>
        /// Carries no SwfAsset attribute, unlike the five UnderlayTile classes below, which each
        /// have one. Nothing in this file ties those tiles to this class.
        /// </summary>
        public class TiledBackground : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class UnderlayTile0 : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class UnderlayTile1 : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class UnderlayTile2 : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class UnderlayTile3 : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class UnderlayTile4 : SwfMovieClip
        {
        }

        /// <summary>
        /// Holds LeaderboardBtn and StoreBtn, and StoreBtn is typed ShopButton. ShopButton and
        /// LeaderboardsButton both use BottomButtonTextField as their label type, so a change to
        /// that type touches both buttons.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class BottomLeftModule : SwfMovieClip
        {
            public global::SwfInterface.PvpSelectionMenu.LeaderboardsButton LeaderboardBtn;
            public global::SwfInterface.PvpSelectionMenu.ShopButton StoreBtn;
        }

        /// <summary>
        /// FightButton, LeaderboardsButton, RefreshButton, SeeRewardsButton, ShopButton and
        /// SkipTimerButton all extend SwfButtonSimple. Each exposes its label through a field named
        /// TF, and the text field type varies from button to button.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class FightButton : SwfButtonSimple
        {
            public global::SwfInterface.PvpSelectionMenu.StandardButtonTextField TF;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class LeaderboardsButton : SwfButtonSimple
        {
            public global::SwfInterface.PvpSelectionMenu.BottomButtonTextField TF;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class RefreshButton : SwfButtonSimple
        {
            public global::SwfInterface.PvpSelectionMenu.RefreshButtonTextField TF;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class SeeRewardsButton : SwfButtonSimple
        {
            public global::SwfInterface.PvpSelectionMenu.SeeAllBtnTextField TF;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class ShopButton : SwfButtonSimple
        {
            public global::SwfInterface.PvpSelectionMenu.BottomButtonTextField TF;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class SkipTimerButton : SwfButtonSimple
        {
            public global::SwfInterface.PvpSelectionMenu.RefreshBtnTextField TF;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class BannerMovieClip : SwfMovieClip
        {
        }

        /// <summary>
        /// Holds only the minifig level text. MinifigSetItemMovieClip reaches this class through
        /// its Level field.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class LevelMovieClip : SwfMovieClip
        {
            public global::SwfInterface.PvpSelectionMenu.LevelMinifigTextField MinifigLevelTF;
        }

        /// <summary>
        /// Pairs the cooldown text with a nine-slice backer, as DailyBattles does with its attempts
        /// text. The two classes use different backer types.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class CooldownTag : SwfMovieClip
        {
            public global::SwfInterface.PvpSelectionMenu.CooldownTextField TF;
            public global::SwfInterface.PvpSelectionMenu.CooldownBackerNineSlice Backer;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class DailyBattles : SwfMovieClip
        {
            public global::SwfInterface.PvpSelectionMenu.RemainingAttemptsTextField AttemptsRemainingTF;
            public global::SwfInterface.PvpSelectionMenu.TextBackerNineSlice Backer;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class EnemyRankBacker : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class GearRanks : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class BadgeIconMovieClip : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class BadgeIconSmallMovieClip : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class PlayerAvatarIcon : SwfMovieClip
        {
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class RankBacker : SwfMovieClip
        {
        }

        /// <summary>
        /// TeamsModule exposes this pane as TimerPanel. It holds a title text, a timer text and the
        /// skip button, whose own label sits one level deeper in SkipTimerButton.TF.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class RefreshPane : SwfMovieClip
        {
            public global::SwfInterface.PvpSelectionMenu.SkipTimerButton Btn;
            public global::SwfInterface.PvpSelectionMenu.BattleAgainInTextField TitleTF;
            public global::SwfInterface.PvpSelectionMenu.TimerTextField TimerTF;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class StarStrip : SwfMovieClip
        {
        }

        /// <summary>
        /// Root of the opponent area. From here the nesting runs down through RefreshPane to
        /// SkipTimerButton and its text field. OpponentsList is typed with the scrollable list
        /// declared at the end of this file.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class TeamsModule : SwfMovieClip
        {
            public global::SwfInterface.PvpSelectionMenu.CooldownTag Cooldown;
            public global::SwfInterface.PvpSelectionMenu.DailyBattles DailyBattles;
            public global::SwfInterface.PvpSelectionMenu.RefreshButton RefreshBtn;
            public global::SwfInterface.PvpSelectionMenu.RefreshPane TimerPanel;
            public global::SwfInterface.PvpSelectionMenu.PvpSelectionList OpponentsList;
        }

        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class ItemPlaceholder : SwfMovieClip
        {
        }

        /// <summary>
        /// Describes one minifig entry. Level leads to LevelMovieClip and its level text, StarStrip
        /// and GearRank are member-less clips, and Avatar is typed as the bare ItemPlaceholder
        /// clip.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class MinifigSetItemMovieClip : SwfMovieClip
        {
            public global::SwfInterface.PvpSelectionMenu.LevelMovieClip Level;
            public global::SwfInterface.PvpSelectionMenu.StarStrip StarStrip;
            public global::SwfInterface.PvpSelectionMenu.GearRanks GearRank;
            public global::SwfInterface.PvpSelectionMenu.SetTalismanPlaceholder TalismanPlaceholder;
            public global::SwfInterface.PvpSelectionMenu.ItemPlaceholder Avatar;
            public global::SwfInterface.PvpSelectionMenu.SetItemPlaceholder SetPlaceholder;
        }

        /// <summary>
        /// Subclasses SwfScrollableList without adding members, so its behaviour is whatever that
        /// base class provides. TeamsModule.OpponentsList is the field typed with it.
        /// </summary>
        [SwfAsset("Flash/PvpSelectionMenu.swf")]
        public class PvpSelectionList : SwfScrollableList
        {
        }
}
