/*
 * Maps the PvP rewards popup into typed fields. The view holds a title, a payout timer with its
 * own two text fields, and a scrollable list of reward ranks. Each rank entry,
 * RewardRankItemMovieClip, bundles tier, rank title and rank range text, a badge icon, two reward
 * items that each wrap an icon clip, and a YourTierBacker with its own text field. Beyond this
 * nesting no class adds behaviour. RewardRanksList and RewardsList are both plain
 * SwfScrollableList subclasses, and only some classes carry the SwfAsset path.
 */
using UserInterface;

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class SwfPvpRewardsPopupView : PopupView
    {
        public TitleTextField TitleTF;
        public PayoutTimer PayoutTimer;
        /// <summary>
        /// The list is typed as RewardRanksList, which has no SwfAsset attribute, unlike the
        /// RewardsList type declared below.
        /// </summary>
        public RewardRanksList RanksList;
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class BadgeIconMovieClip : SwfMovieClip
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    public class PayoutTimer : SwfMovieClip
    {
        public PayoutTimerTextField TimerTF;
        /// <summary>
        /// TitleTF here is a RewardsPayoutTextField, a different type from the popup-level TitleTF.
        /// </summary>
        public RewardsPayoutTextField TitleTF;
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class RewardIconMovieClip : SwfMovieClip
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class YourTierBacker : SwfMovieClip
    {
        public YourTierTextField TF;
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class RewardItemMovieClip : SwfMovieClip
    {
        public RewardIconMovieClip Icon;
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class RewardRankItemMovieClip : SwfMovieClip
    {
        public TierTextField TierTF;
        public SubTitleTextField RankTitleTF;
        public RankRangeTextField RankRangeTF;
        public BadgeIconMovieClip BadgeIcon;
        /// <summary>
        /// Each rank entry has exactly two reward slots of the same type, each reaching its icon
        /// through RewardItemMovieClip.Icon.
        /// </summary>
        public RewardItemMovieClip Reward0;
        public RewardItemMovieClip Reward1;
        public YourTierBacker YourTier;
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    public class RewardRanksList : SwfScrollableList
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class RewardsList : SwfScrollableList
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class BGNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class TextBackerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class YellowBannerNineSlice : SwfNineSlice
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    public class PayoutTimerTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class RankRangeTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    public class RewardsPayoutTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class SubTitleTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class TierTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    [SwfAsset("Flash/PvpRewardsPopup.swf")]
    public class YourTierTextField : SwfTextfield
    {         
    }
}

namespace SwfInterface.PvpRewardsPopup
{
    /// <summary>
    /// This TitleTextField belongs to this namespace only; other popups declare their own class of
    /// the same name, so the enclosing namespace decides which one a field refers to.
    /// </summary>
    public class TitleTextField : SwfTextfield
    {         
    }
}
