/*
 * Shows the PvP reward tiers in a horizontal list scrolled near the player's tier, with a
 * countdown to the next payout. OnSetupView sets the labels, plays a sound and calls
 * InitTiersList. That method builds one tier entry per cached tournament award, sorted by lower
 * rank bound. The list then calls OnTierItemData for each item, which uses the item index plus one
 * as the tier number. Outside code calls UpdateTimer to refresh the countdown and is told through
 * OnDestroy when the view pops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using Manhattan;
using SwfInterface.PvpRewardsPopup;
using SwfInterface;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfPvpRewardsPopupView))]
    public class PvpRewardsPopupController : PopupController
    {
        /// <summary>
        /// Holds one award: its rank bounds and its rewards. It fills one rank card of the list.
        /// </summary>
        private class PvpTierItem
        {
            public int MinRank { get; set; }
            public int MaxRank { get; set; }
            public string TierIcon { get; set; }
            public List<Reward> Rewards { get; set; }

            public PvpTierItem(int minRank, int maxRank, List<Reward> rewards)
            {
                MinRank = minRank;
                MaxRank = maxRank;
                Rewards = rewards;
            }

            private bool GetIsPlayerTier(int tierNum)
            {
                // With no server manager the rank is 0, and that value goes through
                // GetTierFromRank like any other.
                int playerRank = TorNetServerManager.Instance?.MyRankForPVPFight ?? 0;
                int playerTier = PvpTierUtils.GetTierFromRank(playerRank);
                return playerTier == tierNum;
            }

            /// <summary>
            /// The "your tier" label is always written; an alpha of 1 or 0 shows it only on the
            /// player's tier. The range text comes from MaxRank alone.
            /// </summary>
            public void SetTierItemData(MovieClip item, int tierNum)
            {
                var rankCard = item as RewardRankItemMovieClip;
                rankCard.YourTier.TF.SetText(Localization.PVP.YOUR_TIER);
                rankCard.YourTier.Alpha = GetIsPlayerTier(tierNum) ? 1f : 0f;
                
                uint tierFontColor = PvpTierUtils.GetTierFontColor(tierNum);
                rankCard.RankRangeTF.TextColor = tierFontColor;
                rankCard.BadgeIcon.SwapImage(PvpTierUtils.GetTierImagePath(tierNum, true));
                
                rankCard.RankTitleTF.SetText(Localization.PVP.RANK_TITLE);
                rankCard.TierTF.SetText(PvpTierUtils.GetTierTitle(tierNum));
                rankCard.RankRangeTF.SetText(PvpTierUtils.GetTierRangeNameFromMaxRank(MaxRank));
                SetRewards(rankCard, tierNum);
            }

            private void SetRewards(RewardRankItemMovieClip rankCard, int tierNum)
            {
                if(rankCard == null)
                {
                    return;
                }

                int rewardsItemsCount = 2; // UI has fixed amount of reward item movie clips
                for (int i = 0; i < rewardsItemsCount; i++)
                {
                    RewardItemMovieClip rewardClip = rankCard.GetChildByName<RewardItemMovieClip>($"Reward{i}");
                    
                    // Slots past the reward count are hidden, and rewards beyond the two slots are
                    // not shown. Example: one reward shows Reward0 and hides Reward1. Visible is
                    // set both ways, so each slot's state depends only on this tier's reward
                    // count.
                    if(Rewards.Count <= i)
                    {
                        rewardClip.Visible = false;
                        continue;
                    }

                    Reward reward = Rewards[i];
                    CollectibleClipUtils.SwapCollectibleClipWithAmount(rewardClip.Icon, reward.StoreID, (int)reward.Amount, 0, false);
                    rewardClip.Visible = true;
                }
            }
        }

        private SwfPvpRewardsPopupView mView;
        /// <summary>
        /// Invoked when the view pops.
        /// </summary>
        public Action OnDestroy;

        private SwfTextfield mTitle
        {
            get                         => mView?.TitleTF;
        }

        private RewardRanksList mTiersList
        {
            get                         => mView.RanksList;
        }

        /// <summary>
        /// Indexed by list item, so position i holds tier i+1.
        /// </summary>
        private List<PvpTierItem> mTierListData = new List<PvpTierItem>();

        public PvpRewardsPopupController()
        {
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfPvpRewardsPopupView;
            mView.Pop += OnViewDestroyed;

            mView.Anchor(HorizontalAnchor.CENTER, 0);
            mView.Anchor(VerticalAnchor.MIDDLE, 0);
            mView.OverlayCloseable = true;

            mTitle.SetText(Localization.PVP.TIER_REWARDS_TITLE);
            mView.PayoutTimer.TitleTF.SetText(Localization.ENTRY.PAYOUT_TITLE);

            GameSoundManager.Instance.PlaySound("play_menu_popup");

            InitTiersList();
        }

        private void InitTiersList()
        {
            int playerRank = TorNetServerManager.Instance?.MyRankForPVPFight ?? 0;
            int playerTier = PvpTierUtils.GetTierFromRank(playerRank);
            int scrollViewOffset = -2;

            // The handler is hooked before Init, and DataLength is set only after the data exists,
            // so any item callback can index mTierListData.
            mTiersList.OnItemSet += OnTierItemData;
            mTiersList.Init(typeof(RewardRankItemMovieClip), new HorizontalLayout{ HSpacing = 0 }, true);

            mTierListData = CreateTiers();
            mTiersList.DataLength = mTierListData.Count;
            // Scrolls two slots before the player's tier index. Example: tier 5 sits at index 4,
            // so Value becomes 2.
            mTiersList.Value = (playerTier - 1) + scrollViewOffset;
        }

        private List<PvpTierItem> CreateTiers()
        {
            List<PvpTierItem> items = new List<PvpTierItem>();
            // Without a server manager a default TournamentRewards is used, and its Awards fill
            // the list.
            TournamentRewards tournamentRewards = TorNetServerManager.Instance?.CachedTournamentRewards ?? new TournamentRewards();

            foreach (TournamentRewards.Award award in tournamentRewards.Awards)
            {
                List<Reward> rewards = new List<Reward>();
                foreach (TournamentRewards.Gift gift in award.Gifts)
                {
                    rewards.Add(new Reward(gift.StoreId, (uint)gift.Amount, false));
                }

                items.Add(new PvpTierItem(award.LowerBound, award.UpperBound, rewards));
            }
            
            // Sorting by MinRank makes list order follow rank order, which the index-plus-one tier
            // number relies on.
            List<PvpTierItem> orderedItems = items.OrderBy(t => t.MinRank).ToList();
            return orderedItems;
        }

        private void OnTierItemData(MovieClip item, int index)
        {
            if(item == null)
            {
                return;
            }

            PvpTierItem currentItem = mTierListData[index];
            currentItem.SetTierItemData(item, index + 1);
        }

        public void UpdateTimer()
        {
            if(mView?.Stage != null)
            {
                // Time from the current server time to the start of the next UTC day. It is
                // skipped while the view is not on stage.
                TimeSpan nextPayout = TimeUtils.GetStartOfTomorrow(DateTimeKind.Utc) - ServerTimeManager.GetInstance().GetCurrentTime();
                mView.PayoutTimer.TimerTF.SetText(nextPayout.ToHumanReadableString());
            }
        }

        private void OnViewDestroyed(object sender, EventArgs args)
        {
            OnDestroy?.Invoke();
        }
    }
}
