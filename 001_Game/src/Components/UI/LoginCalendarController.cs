/*
 * Builds a popup activities submenu that shows a login-streak strip and a monthly calendar of
 * rewards, and lets the player claim every calendar reward that is due. The constructor loads and
 * anchors the view, turns the player profile's streak and calendar data into RewardItemData lists,
 * and passes them to SetMonthlyReward, SetStreakInfo and SetCalendarInfo. SetCalendarInfo creates
 * one RewardItem view and one RewardItemController per reward across three rows, then
 * UpdateCalendarInfo hands each controller its data by list position. OnClaimAllRewards marks due
 * days claimed, sends claim requests, grants the rewards and refreshes the same controllers.
 * UpdateClaimButton disables the claim button once nothing is due.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.Activities;
using SwfInterface.LoginCalendar;
using UserInterface;

namespace Game.Components.UI
{
    internal class LoginCalendarController : ActivitiesSubMenu
    {
        private const uint kColorYellow = 0xF0C350;
        private const uint kColorGreen = 0xD0FD1E;
        private const int kMaxStreak = 7;
        /// <summary>
        /// Slots per calendar row; with kMaxRows at 3, the first two rows take 10 items each and
        /// the last row takes whatever remains.
        /// </summary>
        private const int kMaxCalendarRow = 10;
        private const int kMaxRows = 3;
        /// <summary>
        /// Upper bound checked by the assert in SetCalendarInfo.
        /// </summary>
        private const int kMaxDaysInMonth = 31;

        private SwfLoginCalendarMenuView mView;
        private List<RewardItemController> mStreakControllers = new List<RewardItemController>();
        /// <summary>
        /// One controller per calendar slot in day order; UpdateCalendarInfo indexes it by
        /// position, so it must hold at least as many entries as the reward list it is given.
        /// </summary>
        private List<RewardItemController> mCalendarControllers = new List<RewardItemController>();

        public LoginCalendarController(BottomBarCheckBox btn) : base(btn, null)
        {
            // Resources for the view type are loaded before the view is constructed.
            UIRootNode.Instance.GameSwfManager.LoadResourcesForType(typeof(SwfLoginCalendarMenuView));

            mView = new SwfLoginCalendarMenuView();
            UIRootNode.Instance.AddToLayer(UILayer.Popup, mView);

            NotAvailableText = Localization.ENTRY.ACTIVITY_LOCKED_CALENDAR;
            mView.Anchor(HorizontalAnchor.Center);
            mView.Anchor(VerticalAnchor.Middle);

            mView.StreakTitleTF.SetText(Localization.ENTRY.STREAK_REWARDS);
            mView.StreakDescTF.SetText(Localization.ENTRY.STREAK_DESC);
            mView.MonthDescTF.SetText(Localization.ENTRY.MONTHLY_REWARD_DESC);
            mView.Btn.TF.SetText(Localization.ENTRY.BUTTON_GET_ALL_REWARDS);
            mView.Btn.ButtonTap += OnClaimAllRewards;

            // The three grids are layout guides kept invisible; SetCalendarInfo reads their
            // position and width to place the reward items of each row.
            mView.Grid1.Alpha = 0;
            mView.Grid2.Alpha = 0;
            mView.Grid3.Alpha = 0;

            // Month name comes from server time, and the invariant culture gives English month
            // names whatever the device locale.
            mView.MonthTitleTF.SetText(ServerTimeManager.GetInstance().GetCurrentTime().ToString("MMMM", CultureInfo.InvariantCulture));

            // When streak data exists, this list starts empty and is refilled below; otherwise a
            // fixed seven-day list is used, with days 1 to 6 claimed and day 7 as the claimable
            // goal.
            var streakRewards = PlayerProfile.Instance.DailyStreakData != null ? new List<RewardItemData>() : new List<RewardItemData>()
            {
                new RewardItemData("test1", 1) {Day = 1, Claimed = true},
                new RewardItemData("test2", 1) {Day = 2, Claimed = true},
                new RewardItemData("test1", 1) {Day = 3, Claimed = true},
                new RewardItemData("test1", 2) {Day = 4, Claimed = true},
                new RewardItemData("test1", 2) {Day = 5, Claimed = true},
                new RewardItemData("test2", 2) {Day = 6, Claimed = true},
                new RewardItemData("Minifig_cas105_CrusaderAxe", 10) {Day = 7, Goal = true, Claimable = true},
            };

            if (PlayerProfile.Instance.DailyStreakData != null)
            {
                streakRewards = new List<RewardItemData>();

                foreach (var dailyLoginItem in PlayerProfile.Instance.DailyStreakData.StreakWeek)
                {
                    var rewardItemData = new RewardItemData(dailyLoginItem.Value.ItemId, dailyLoginItem.Value.Amount);
                    rewardItemData.Day = dailyLoginItem.Key;
                    rewardItemData.Claimed = dailyLoginItem.Value.IsClaimed;
                    // For example, with CurrLoginStreak at 3, an unclaimed day 2 is claimable but
                    // day 4 is not.
                    rewardItemData.Claimable = !rewardItemData.Claimed && rewardItemData.Day <= PlayerProfile.Instance.DailyStreakData.CurrLoginStreak;
                    // The goal is the entry whose key equals the number of entries, so with keys 1
                    // to 7 it is day 7.
                    rewardItemData.Goal = dailyLoginItem.Key == PlayerProfile.Instance.DailyStreakData.StreakWeek.Count;
                    streakRewards.Add(rewardItemData);
                }
            }

            var monthRewards = new List<RewardItemData>();

            if (PlayerProfile.Instance.DailyLoginData != null)
            {
                foreach (var pair in PlayerProfile.Instance.DailyLoginData.RewardsCalendar)
                {
                    // Only the first reward listed for each day is shown.
                    var rewardItemData = new RewardItemData(pair.Value.First().ItemId, pair.Value.First().Amount);
                    rewardItemData.Day = pair.Key;

                    rewardItemData.Claimed = pair.Value.First().IsClaimed;
                    // For example, with DaysLoggedIn at 5, unclaimed days 1 to 5 are claimable and
                    // day 6 is not.
                    rewardItemData.Claimable = !rewardItemData.Claimed && rewardItemData.Day <= PlayerProfile.Instance.DailyLoginData.DaysLoggedIn;
                    monthRewards.Add(rewardItemData);
                }
            }
            else
            {
	            // Without login data, 25 entries with Day 0 are built; Next(0, 24) gives n from 0
	            // to 23, entries before n are claimed and entry n is claimable.
	            var rnd = new System.Random();
	            var n = rnd.Next( 0, 24 );

	            for (int i = 0; i < 25; i++)
	            {
                    var rewardItemData = new RewardItemData("test1", 1000);
                    rewardItemData.Claimed = i < n;
                    rewardItemData.Claimable = i == n;
                    monthRewards.Add(rewardItemData);
	            }
            }

            // GoalReward is read null-conditionally, and SetMonthlyReward returns early on a null
            // or empty id.
            SetMonthlyReward(PlayerProfile.Instance.DailyLoginData?.GoalReward);
            SetStreakInfo(streakRewards);
            // Sorted by Day because the calendar maps list position to slot position.
            SetCalendarInfo(monthRewards.OrderBy(x => x.Day).ToList());
        }

        public void SetMonthlyReward(string minifigId)
        {
          if (string.IsNullOrEmpty(minifigId)) return;

          var minifig = GameDatabase.Instance.TryGetMinifigItem(minifigId);
          LogUtils.Assert(minifig != null, "Unable to find Minifig -> " + minifigId + ".");
          if (minifig != null)
          {
            mView.MonthlyRewardTF.SetText("Get {0}", (minifig.MinifigNameLoc));
            mView.BustPlaceholder.SwapImage(minifig.GetFullBustImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll);
          }
        }

        public void SetStreakInfo(List<RewardItemData> rewards)
        {
            UpdateStreakInfo(rewards);
        }

        public void SetCalendarInfo(List<RewardItemData> rewards)
        {
            LogUtils.Assert(rewards.Count > 0 && rewards.Count <= kMaxDaysInMonth, "Uhh, there's something wrong with the number of calendar rewards...");

            // Old controllers detach their views before new ones are made, so a second call
            // replaces the layout rather than stacking a new one on top.
            mCalendarControllers.ForEach(c => c.Clear());
            mCalendarControllers.Clear();
            CalendarGuide grid;
            var rewardViews = new List<RewardItem>();

            int day;
            for (int row = 0; row < kMaxRows; row++)
            {
                grid = mView.GetChildByName<CalendarGuide>(string.Format("Grid{0}", row + 1));
                rewardViews.Clear();

                int itemsCount;
                // A row is full unless fewer than 10 rewards remain, and the last row takes all
                // the rest; with 25 rewards the rows get 10, 10 and 5, with 31 they get 10, 10 and
                // 11, and with 8 the second row's count goes negative and its loop adds nothing.
                if (rewards.Count - (row * kMaxCalendarRow) < kMaxCalendarRow || row + 1 == kMaxRows)
                {
                    itemsCount = rewards.Count - (row * kMaxCalendarRow);
                }
                else
                {
                    itemsCount = kMaxCalendarRow;
                }

                for (int i = 0; i < itemsCount; i++)
                {
                    day = (row * kMaxCalendarRow) + i;

                    var rewardView = new RewardItem();

                    var data = rewards.Count > day ? rewards[day] : null;
                    var rewardController = new RewardItemController(rewardView);
                    rewardController.OnRewardTapped += OnRewardTapped;
                    mCalendarControllers.Add(rewardController);

                    rewardViews.Add(rewardView);
                }

                for (int j = 0; j < rewardViews.Count; ++j)
                {
                    var rewardView = rewardViews[j];
                    rewardView.Y = grid.Y;
                    // The divisor is at least 9, so a short row keeps full-row spacing from the
                    // left edge; with 5 items the step is (grid width minus item width) / 9, and
                    // an 11-item last row uses a step of / 10 to fit within the grid.
                    rewardView.X = grid.X + ((grid.Width - rewardView.Selected.Width) / (Math.Max(rewardViews.Count, kMaxCalendarRow) - 1)) * j;
                    mView.AddChild(rewardView);
                }
            }

            // Data is pushed only after every slot's controller exists.
            UpdateCalendarInfo(rewards);
            UpdateClaimButton();
        }

        public override void Cleanup()
        {
            // The null-conditional lets teardown run even when the UI root is already gone.
            UIRootNode.Instance?.RemoveFromLayer(UILayer.Popup, mView);
        }

        public override void UpdateTimers()
        {

        }

        public override void SetVisible(bool visible)
        {
            mView.Visible = visible;
            // The badge is recomputed on every visibility change.
            RefreshNotifications();
        }

        public override void Refresh()
        {

        }

        private void RefreshNotifications()
        {
            var count = mCalendarControllers.Concat(mStreakControllers).Count(c => c.Claimable);
            // The badge is set to 1 only while the view is hidden and at least one streak or
            // calendar item is claimable; opening the menu clears it.
            SetNotifications(mView.Visible || count == 0 ? 0 : 1);
        }

        private void SetupStreakControllers()
        {
        }

        private void UpdateStreakInfo(List<RewardItemData> rewards)
        {
        }

        /// <summary>
        /// Pairs rewards[i] with mCalendarControllers[i]; a reward list longer than the controller
        /// list makes the list indexer throw.
        /// </summary>
        private void UpdateCalendarInfo(List<RewardItemData> rewards)
        {
            for (int i = 0; i < rewards.Count; i++)
            {
                var data = rewards.Count > i ? rewards[i] : null;

                var controller = mCalendarControllers[i];
                controller.Update(data);
            }
        }

        void OnRewardTapped(RewardItemData obj)
        {
            // Tapping a reward queues a popup describing that item.
            var popup = new ItemDescriptionPopupController(obj.ItemId);
            popup.PushQueued();
        }

        /// <summary>
        /// Walks every calendar day in the profile, claims each one that is due, and rebuilds the
        /// full day list so the slots show the new state.
        /// </summary>
        void OnClaimAllRewards(object sender, EventArgs e)
        {
            var rewards = new List<RewardItemData>();

            var monthlyRewards = PlayerProfile.Instance.DailyLoginData;
            if (monthlyRewards != null)
            {
                var list = new List<RewardInfo>();

                foreach (var pair in monthlyRewards.RewardsCalendar)
                {
                    var rewardItemData = new RewardItemData(pair.Value.First().ItemId, pair.Value.First().Amount);
                    var claimable = !pair.Value.First().IsClaimed && pair.Key <= monthlyRewards.DaysLoggedIn;

                    if (claimable)
                    {
                        var item = monthlyRewards.RewardsCalendar[pair.Key].First();
                        // The profile entry is flagged claimed before the server request is sent.
                        item.IsClaimed = true;
                        TorNetServerManager.Instance.SendClaimDailyLoginReward(pair.Key, item.ItemId, item.Amount);
                        list.Add(rewardItemData.ToInfo());
                    }

                    rewardItemData.Day = pair.Key;
                    rewardItemData.Claimed = pair.Value.First().IsClaimed;
                    rewardItemData.Claimable = !rewardItemData.Claimed && rewardItemData.Day <= monthlyRewards.DaysLoggedIn;
                    rewards.Add(rewardItemData);
                }

                // Rewards are granted and the tracking event is sent only when at least one day
                // was claimed.
                if (list.Any())
                {
                    RewardUtils.TryGiveRewards(list, TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_LOGIN_REWARD, default(TRACKING_ITEM_NAME), monthlyRewards.DaysLoggedIn);
                    TrackingEventHelper.CreateLoginCalenderEvent(monthlyRewards.CurrEventId, monthlyRewards.DaysLoggedIn);
                }

                // Other calendar notifications are refreshed after the claim.
                AchievementManager.Instance?.UpdateCalendarNotifications();
            }

            // Sorted to match slot order, as in the constructor.
            UpdateCalendarInfo(rewards.OrderBy(x => x.Day).ToList());
            UpdateClaimButton();
        }

        private void UpdateClaimButton()
        {
            var monthlyRewards = PlayerProfile.Instance.DailyLoginData;
            bool anyRewardsLeft = false;
            if (monthlyRewards != null)
            {
                foreach (var pair in monthlyRewards.RewardsCalendar)
                {
                    var rewardItemData = new RewardItemData(pair.Value.First().ItemId, pair.Value.First().Amount);

                    // The loop stops at the first day that is unclaimed and within DaysLoggedIn,
                    // leaving the flag true.
                    anyRewardsLeft = !pair.Value.First().IsClaimed && pair.Key <= monthlyRewards.DaysLoggedIn;

                    if (anyRewardsLeft)
                        break;
                }
            }
            // The button is also disabled when the profile has no login data.
            mView.Btn.Disabled = !anyRewardsLeft;
        }

        /// <summary>
        /// Plain data for one reward slot; a Day of 0 hides the day label in the slot.
        /// </summary>
        internal class RewardItemData
        {
            public string ItemId { get; private set; }
            public float Amount { get; private set; }
            public int Day { get; set; } = 0;
            public bool Claimed { get; set; }
            public bool Claimable { get; set; }
            public bool Goal { get; set; }

            public RewardItemData(string id, float amount)
            {
                ItemId = id;
                Amount = amount;
            }

            public RewardInfo ToInfo()
            {
                var rewardInfo = new RewardInfo();
                rewardInfo.Key = ItemId;
                // The float amount is truncated toward zero, so 2.7 becomes 2.
                rewardInfo.ActualAmount = (long)Amount;
                return rewardInfo;
            }
        }

        /// <summary>
        /// Binds one RewardItem view to its data, sets its visual state and forwards taps on the
        /// item placeholder to OnRewardTapped.
        /// </summary>
        private class RewardItemController
        {
            /// <summary>
            /// Drop shadow shared by every controller and applied to day labels that are not
            /// claimed, plus goal labels.
            /// </summary>
            private static readonly DropShadowFilter kDropDownFilter = new DropShadowFilter
            {
                BlurX = 3,
                BlurY = 3,
                Strength = 2000,
                Angle = 90,
                Distance = 1,
                Color = new Color32(20, 0, 45, 90)
            };

            private const uint kColorGrey = 0x331F37;
            private const uint kColorWhite = 0xFFFFFF;
            private const string kSelectedFrame = "Current";
            private const string kGreyFrame = "Default";
            private const string kGoalFrame = "Goal";

            public event Action<RewardItemData> OnRewardTapped;

            protected RewardItem mTarget;
            protected RewardItemData mData;

            /// <summary>
            /// False while no data is bound.
            /// </summary>
            public bool Claimable => mData?.Claimable ?? false;

            public RewardItemController(RewardItem target)
            {
                mTarget = target;
            }

            public void Update(RewardItemData data)
            {
                mData = data;
                Setup();
            }

            /// <summary>
            /// Unhooks the tap handler and removes the view from its parent; after this, mTarget is
            /// null, so a later Update leaves the view alone.
            /// </summary>
            public virtual void Clear()
            {
                if (mTarget != null)
                {
                    mTarget.TouchTap -= OnItemTapped;
                    mTarget.Parent.RemoveChild(mTarget);
                    mTarget = null;
                }

                mData = null;
            }

            protected virtual void Setup()
            {
                LogUtils.Assert(mTarget != null, "Target reward item is null.");
                LogUtils.Assert(!mData.Equals(null), "Target data is null.");

                if (mTarget != null && !mData.Equals(null))
                {
                    var db = GameDatabase.Instance;

                    // Only the placeholder takes taps: the root stops receiving them, every
                    // interactive child is disabled, and then the placeholder is enabled again.
                    mTarget.MouseEnabled = false;
                    mTarget.MouseChildren = true;

                    mTarget.Children.OfType<InteractiveObject>().ForEach(c =>
                    {
                        c.MouseEnabled = false;
                        if (c is DisplayObjectContainer) (c as DisplayObjectContainer).MouseChildren = false;
                    });

                    mTarget.ItemPlaceholder.MouseEnabled = true;
                    // Removing the handler before adding it keeps repeated Update calls from
                    // attaching it twice.
                    mTarget.ItemPlaceholder.TouchTap -= OnItemTapped;
                    mTarget.ItemPlaceholder.TouchTap += OnItemTapped;
                    
                    CollectibleClipUtils.SwapCollectibleClipWithAmount(mTarget.ItemPlaceholder, mData.ItemId, (int)mData.Amount, 0, mData.Claimable);
                    
                    mTarget.Selected.Visible = mData.Claimable;
                    // A goal that is not claimable glows, a claimable goal shows the goal
                    // background, and a claimable non-goal item shows the selected frame.
                    mTarget.Glow.Visible = mData.Goal && !mData.Claimable;
                    mTarget.Selected.Visible = !mData.Goal && mData.Claimable;
                    mTarget.GoalBG.Visible = mData.Goal && mData.Claimable;
                    mTarget.Checkmark.Visible = mData.Claimed;
                    // Claimed items are drawn half transparent and show a checkmark.
                    mTarget.ItemPlaceholder.Alpha = mData.Claimed ? .5f : 1;
                    mTarget.Day.Visible = mData.Day > 0;

                    if (mData.Day > 0)
                    {
                        // The frame follows claimability, and for goals the block below switches
                        // the frame and forces white text.
                        mTarget.Day.GotoAndStop(mData.Claimable ? kSelectedFrame : kGreyFrame);
                        mTarget.Day.TF.TextColor = mData.Claimed ? kColorGrey : kColorWhite;
                        mTarget.Day.TF.SetText(mData.Day);

                        if (mData.Goal)
                        {
                            mTarget.Day.GotoAndStop(mData.Claimable ? kSelectedFrame : kGoalFrame);
                            mTarget.Day.TF.TextColor = kColorWhite;
                        }

                        // Claimed non-goal labels lose all filters; every other label gets the
                        // shared drop shadow.
                        if (mData.Claimed && !mData.Goal)
                            mTarget.Day.TF.RawTextField.Filters = Array.Empty<Filter>();
                        else
                            mTarget.Day.TF.UpdateFilter(kDropDownFilter);
                    }
                }
            }

            void OnItemTapped(object sender, TouchEventArgs touchEvent)
            {
                // Passes the bound data to listeners, which is the menu's OnRewardTapped for
                // calendar slots.
                if (!mData.Equals(null))
                    OnRewardTapped?.Invoke(mData);
            }
        }
    }
}
