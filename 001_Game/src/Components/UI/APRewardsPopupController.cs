/*
 * Runs the post-battle rewards screen. The owner fills the reward list with AddRewardToList and
 * calls SetBattleInfo, then OnSetupView configures the buttons and plays the view's "Rewards"
 * timeline. Frame scripts on that timeline drive the sequence. At ItemPopulateBegins a clip is
 * built and laid out for every reward and queued as a spawn action, and each clip, once played,
 * asks for the next one through its SpawnNextReward event, so rewards appear one at a time. A tap
 * on the touch layer skips ahead and spawns everything at once. The Sim button loots the battle
 * again through the campaign manager and replays the sequence with the new rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Game.Components.Notifications;
using UserInterface;
using SwfInterface;
using SwfInterface.APRewards;
using Game.Utils;
using System.Numerics;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Game.Components.UI
{
    [AssociatedView(typeof(APRewardsPopupView))]
    public class APRewardsPopupController : PopupController
    {
        private APRewardsPopupView mView;

        public event Action OnExitRequested;
        public event Action OnLoot;

        /// <summary>
        /// Reward data from the owner or from a loot result; clips are built from it only once the
        /// timeline reaches ItemPopulateBegins or the sequence is skipped.
        /// </summary>
        private List<Reward> rewards = new List<Reward>();
        private List<ItemModuleHelper> rewardClips = new List<ItemModuleHelper>();
        /// <summary>
        /// Pending spawn actions, one per built clip not yet added to the view; created in
        /// OnSetupView, so it is null until the view exists.
        /// </summary>
        private Queue<Action> rewardFunctions;

        private Campaign mCampaign;
        private BattleData mBattleData;
        private BattleDefinition mBattleDef;

        #region View Setup

        public APRewardsPopupController()
        {
        }

        protected override void OnSetupView(IUIView view)
        {
            rewardFunctions = new Queue<Action>();
            mView = view as APRewardsPopupView;

            mView.Anchor(HorizontalAnchor.Center);
            mView.Anchor(VerticalAnchor.Middle);

            // Lego-ify layouts
            mView.Buttons.LegoAnchor(HorizontalAnchor.Right, 26, true);
            mView.Buttons.LegoAnchor(VerticalAnchor.Bottom, 18, true);

            SetupButtons();

            Start();
        }

        private void SetupButtons()
        {
            // Set both buttons invisible initially
            mView.Buttons.SkipBtn.Visible = false;
            mView.Buttons.SimBtn.Visible = false;

            mView.Buttons.SkipBtn.TF.SetText(Localization.ENTRY.BUTTON_CONTINUE);

            // Without battle info the Sim button stays hidden and unconfigured, so SetBattleInfo
            // has to be called before view setup for it to be filled in.
            if (mCampaign == null || mBattleDef == null)
            {
                return;
            }

            var gameDB = GameDatabase.Instance;

            var energyCurrency = gameDB.TryGetCurrencyItem(mCampaign.EnergyUsed);
            mView.Buttons.SimBtn.Placeholder.SwapImage(energyCurrency?.GetFullImagePathWithStroke(), UIUtils.MovieClipScaleMode.ConstrainAll);

            // With a loot cost the button shows the energy icon, a title and the cost; with none
            // it shows only a centered label.
            var hasLootCost = mBattleDef.LootCost > 0;
            mView.Buttons.SimBtn.Placeholder.Visible = hasLootCost;
            mView.Buttons.SimBtn.TitleCenteredTF.SetText(hasLootCost ? string.Empty : Localization.ENTRY.BUTTON_SIM);
            mView.Buttons.SimBtn.TitleTF.SetText(hasLootCost ? Localization.ENTRY.BUTTON_SIM : string.Empty);
            mView.Buttons.SimBtn.CostTF.SetText(hasLootCost ? mBattleDef.LootCost.ToString() : string.Empty);
        }

        private void Start(bool isDimmed = false)
        {
            mView.GotoAndStop(0);
            FreemiumBarController freemiumBar = FreemiumBarController.Instance;
            if (freemiumBar != null)
            {
                // Hidden for the duration of the screen; ExitRewardsMenu makes it visible again.
                freemiumBar.Visible = false;
            }
            StartRewardsSequence();
        }

        public void ClearRewards()
        {
            foreach (var clip in rewardClips)
            {
                mView.RemoveChild(clip?.Module);
                clip?.Destroy();
            }

            rewardClips.Clear();
            rewards.Clear();
        }

        #endregion View Setup

        private void StartRewardsSequence()
        {
            // The frame labels registered below drive the rest of the flow as the timeline reaches
            // them.
            mView.GotoAndPlay("Rewards");
            mView.AddFrameScript("ItemPopulateBegins", StartSpawningRewards);
            mView.AddFrameScript("RewardsStop", OnEntireRewardsAnimationFinished);
            mView.AddFrameScript("ShowButtons", AnimateInButtons);
            // Tapping anywhere during the animation jumps straight to the end state.
            mView.TouchLayer.TouchTap += SkipRewardSequence;
        }

        private void StartSpawningRewards(MovieClip mc)
        {
            PopulateRewardsQueue();
            SpawnNextReward();
        }

        private ItemModuleHelper CreateRewardClip(Reward data, int index, int totalCount, bool firstTime)
        {
            var gameDB = GameDatabase.Instance;
            var gearItem = gameDB.TryGetGearItem(data.StoreID);
            var rarityString = string.Empty;
            if (gearItem != null)
            {
                rarityString = gearItem.RarityString;
            }

            var notificationManager = NotificationManager.Instance;
            // A reward is highlighted when its store ID is among the items flagged as
            // MaterialNeeded; with no manager or no such list it is not.
            var isHighlighted = NotificationManager.Instance != null
                && (notificationManager.Get<CloneableList<ItemIdNotificationData>>(NotificationType.MaterialNeeded)?
                .Select(n => n.ID).Contains(data.StoreID) ?? false);
            var mod = new ItemModuleHelper(new ItemModule(), data.StoreID, (int)data.Amount, firstTime,
                gameDB.GetItemImage(data.StoreID),
                rarityString,
                gameDB.GetItemBackerImage(data.StoreID),
                gameDB.GetItemTierImage(data.StoreID),
                isHighlighted);
            // Rewards are laid out in rows of five. The loop counts rows as totalCount / 5 rounded
            // up and finds the 1-based row holding index: for totalCount 7 and index 6 it runs
            // twice, rowCount ends at 2, and itemIndex first drops below 5 on the second pass, so
            // rowIndex is 2.
            int remainingItemCount = totalCount;
            int rowCount = 0;
            var itemIndex = index;
            var rowIndex = 0;
            while (remainingItemCount > 0)
            {
                rowCount++;
                remainingItemCount -= 5;
                if (itemIndex < 5 && itemIndex >= 0)
                {
                    rowIndex = rowCount;
                }
                itemIndex -= 5;
            }
            int numRowsCreated = rowCount;
            // Every row but the last is full; the last holds the remainder, or 5 when totalCount
            // is a multiple of 5. For totalCount 7, index 6 gives 2 and index 3 gives 5.
            int itemsInThisRow = (index + 1 <= (numRowsCreated - 1) * 5) ? 5 : ((totalCount % 5) == 0) ? 5 : (totalCount % 5);

            // Each row is centered horizontally with a 20-unit gap: with clip width 100, a
            // 1000-wide viewport and 2 items, the row is 220 wide and starts at 390, and index 6
            // (column 1) lands at 510.
            float horizontalRowSpacing = mod.Width + 20;
            float widthOfRow = (itemsInThisRow * horizontalRowSpacing) - 20;
            float emptySpaceOfRow = (mView.LocalViewport.Width - widthOfRow) / 2;
            var indexXPos = horizontalRowSpacing * (index % 5);
            mod.X = emptySpaceOfRow + indexXPos;

            // The whole block of rows is centered vertically with a 45-unit gap; rowIndex is
            // 1-based, hence the minus one.
            float VerticalRowSpacing = mod.Height + 45;
            float heightOfRows = (numRowsCreated * (mod.Height + 45)) - 45;
            float emptySpaceOfRows = (mView.LocalViewport.Height - heightOfRows) / 2;
            mod.Y = emptySpaceOfRows + (VerticalRowSpacing * (rowIndex - 1));

            // Both tapping and holding a reward open its item description.
            mod.Module.TouchTap += (sender, touchEvent) => ShowDescriptionPopup(data.StoreID);
            mod.Module.TouchHold += (sender, touchEvent) => ShowDescriptionPopup(data.StoreID);

            return mod;
        }

        private void SpawnNextReward()
        {
            // An empty queue is a no-op, which covers a clip asking for a successor after the last
            // one or after a skip has already spawned everything.
            if (rewardFunctions.Count > 0)
            {
                var drawOperations = rewardFunctions.Dequeue();
                drawOperations.Invoke();
            }
        }

        private void AnimateInButtons(Ixtarex.Engine.UI.Flash.Display.MovieClip mc = null)
        {
            // Handlers are removed first because this can run more than once (the ShowButtons
            // frame, a skip, a loot replay), and each is re-attached only when its fade-in
            // completes, so taps during the fade do nothing.
            mView.Buttons.SkipBtn.ButtonTap -= OnSkipButtonTap;
            mView.Buttons.SimBtn.ButtonTap -= OnSimButtonTap;

            mView.Buttons.SkipBtn.Visible = true;
            mView.Buttons.SkipBtn.Alpha = 0f;
            TweenLite.To(mView.Buttons.SkipBtn, 300, new TweenLiteArgs(alpha: 1f,
                onComplete: (x, y) => mView.Buttons.SkipBtn.ButtonTap += OnSkipButtonTap)
            );

            var campaignId = mCampaign?.CampaignId;
            // Without a campaign there is nothing to loot, so only the continue button appears.
            if (string.IsNullOrEmpty(campaignId))
            {
                return;
            }

            mView.Buttons.SimBtn.Visible = true;
            mView.Buttons.SimBtn.Alpha = 0f;
            var campaignManager = CampaignManagerComponent.Instance;
            var ad = ActionPhaseDataManager.Instance;
            var chapterData = PlayerProfile.Instance.CampaignProfileData.GetChapterCompletionData(campaignId, ad.CurrentChapterIndex);
            var canLoot = campaignManager.GetCanLootBattle(mCampaign, chapterData, ad.CurrentChapterIndex, mBattleDef);
            // The button is shown but disabled when the campaign manager says this battle cannot
            // be looted given the current chapter's completion data.
            mView.Buttons.SimBtn.Disabled = !(canLoot);
            TweenLite.To(mView.Buttons.SimBtn, 300, new TweenLiteArgs(alpha: 1f,
                onComplete: (x, y) => mView.Buttons.SimBtn.ButtonTap += OnSimButtonTap)
            );
        }

        private void ShowDescriptionPopup(string storeId)
        {
            var popup = new ItemDescriptionPopupController() { StoreId = storeId };
            popup.PushOnTop(new PopupPushParams(true));
        }

        private void SkipRewardSequence(object sender, TouchEventArgs touchEvent)
        {
            mView.TouchLayer.TouchTap -= SkipRewardSequence;
            // A tap before the ItemPopulateBegins frame finds no clips yet, so they are built here
            // first.
            if (rewardClips.Count == 0)
            {
                PopulateRewardsQueue();
            }
            // Runs every remaining spawn action at once instead of waiting for each clip to
            // request the next.
            while (rewardFunctions.Count > 0)
            {
                var drawOperations = rewardFunctions.Dequeue();
                drawOperations.Invoke();
            }
            mView.GotoAndStop("RewardsStop");
            AnimateInButtons();
        }

        public void ExitRewardsMenu(object sender = null, TouchEventArgs touchEvent = null)
        {
            FreemiumBarController freemiumBar = FreemiumBarController.Instance;
            if (freemiumBar != null)
            {
                freemiumBar.Visible = true;
            }
            // Handlers are detached and the exit raised only when someone is listening; otherwise
            // only the freemium bar is restored.
            if (OnExitRequested != null)
            {
                mView.Buttons.SimBtn.ButtonTap -= OnSimButtonTap;
                mView.Buttons.SkipBtn.ButtonTap -= OnSkipButtonTap;
                OnExitRequested?.Invoke();
            }
        }

        public void AddRewardToList(string storeId, int amount, bool firstTimeReward = false)
        {
            rewards.Add(new Reward(storeId, (uint)amount, firstTimeReward));
        }

        public void SetBattleInfo(Campaign campaign, BattleData data, BattleDefinition def)
        {
            mCampaign = campaign;
            mBattleData = data;
            mBattleDef = def;
        }

        #region Event Callbacks
        /// <summary>
        /// Reached when the timeline hits RewardsStop on its own; skipping is switched off and
        /// rewards-screen tutorials get their chance to start.
        /// </summary>
        private void OnEntireRewardsAnimationFinished(MovieClip mc)
        {
            mView.Stop();
            mView.TouchLayer.TouchTap -= SkipRewardSequence;
            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.RewardsScreen);
        }

        private void GenericStopMC(MovieClip mc)
        {
            mc.Stop();
        }

        #endregion

        private void PopulateRewardsQueue()
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                var reward = CreateRewardClip(rewards[i], i, rewards.Count, rewards[i].FirstTime);
                reward.InitForSequentialRewards();
                rewardClips.Add(reward);
                // The clip is positioned now but added to the view and played only when this
                // action is dequeued; subscribing to its SpawnNextReward is what chains it to the
                // next clip.
                rewardFunctions.Enqueue(() =>
                {
                    //Add to object list
                    mView.AddChild(reward.Module);
                    reward.Play();
                    reward.SpawnNextReward += Reward_SpawnNextReward;
                });
            }
        }

        private void Reward_SpawnNextReward()
        {
            SpawnNextReward();
        }

        public void SetElementEmphasis(int index, bool isEmphasised)
        {
            // index counts from the first reward clip's position among the view's children, so 0
            // is the first reward; a first clip not in the view or an index past the last child
            // does nothing.
            var firstReward = mView.Children.ToList().IndexOf(rewardClips.First().Module);
            if (firstReward < 0 || firstReward + index >= mView.Children.Count())
            {
                return;
            }
            var toEmphasject = mView.GetChildAt(firstReward + index);
            var renderer = GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
            if (renderer != null && toEmphasject != null)
            {
                // Emphasis works by adding the child to the renderer's topmost render list and
                // de-emphasis by removing it.
                if (isEmphasised)
                    renderer.AddToTopmostRenderList(toEmphasject);
                else
                    renderer.RemoveFromTopmostRenderList(toEmphasject);
            }
        }

        #region Event Handlers
        private void OnSkipButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_close");
            ExitRewardsMenu(sender, null);
        }

        private void OnSimButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            // ShowLootRewards is passed as the callback that receives the loot result and replays
            // the sequence.
            CampaignManagerComponent.Instance.TryLootBattle(mCampaign, mBattleData, mBattleDef, ShowLootRewards);

            // The current battle is read back after the loot request, so later button setup and
            // loot checks use it.
            mBattleDef = ActionPhaseDataManager.Instance.CurrentBattle;
            OnLoot?.Invoke();
        }

        private void ShowLootRewards(IEnumerable<RewardInfo> rewards)
        {
            ClearRewards();

            // A null result still clears the old clips and restarts the sequence with no rewards;
            // entries whose amount is zero are left out.
            if (rewards != null)
            {
                foreach (var reward in rewards)
                {
                    if (reward.ActualAmount > 0)
                    {
                        AddRewardToList(reward.Key, (int)reward.ActualAmount, reward.FirstTimeReward);
                    }
                }
            }

            // Buttons are rebuilt for the possibly changed battle definition before the timeline
            // restarts.
            SetupButtons();
            Start(false);
        }

        #endregion Event Handlers
    }
}
