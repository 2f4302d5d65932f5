/*
 * Binds one AchievementInfo to one DailiesListItem row of a ScrollingList. Apply picks the row's
 * frame label, then lays out the title, progress, reward buttons and the claim and go buttons.
 * Update swaps the info and reapplies it to the row that is already bound. For Free energy
 * activities, a looping ManualTimer is ticked through UpdateTimers and redraws the expiry and
 * next-energy countdowns. When the list disposes the bound row, OnItemDisposed unhooks handlers,
 * removes the reward buttons and clears mItem. Claim and go taps are passed on with the current
 * info through OnAttemptClaim and OnGoToActivity.
 */
namespace Game.Components.UI
{
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Text;
    using SwfInterface.Activities;
    using System;
    using System.Collections.Generic;

    using UserInterface;
    using Common;
    using Ixtarex.Engine;

    public class DailiesItemController
    {
        private const string kInProgressFrameLabel = "progress";
        private const string kReadyFrameLabel = "ready";

        private const string kAchievementFrameLabel = "achievement";
        private const string kDailyFrameLabel = "daily";
        private const string kCompleteAllDailiesFrameLabel = "minifig";
        private const string kEnergyReadyFrameLabel = "energyReady";
        private const string kEnergyClaimedFrameLabel = "energyClaimed";

        /// <summary>
        /// Loops with UpdateEnergyTimeRemaining as its callback. It advances only when UpdateTimers
        /// calls Update, which happens only for the Free subtype, and Apply starts it only for that
        /// subtype.
        /// </summary>
        private ManualTimer mEnergyTimer = new ManualTimer(500) { Loops = true };
        private ScrollingList mList;
        /// <summary>
        /// Row currently bound. It is null until Apply and again after OnItemDisposed, and
        /// UpdateEnergyTimeRemaining and Update depend on that.
        /// </summary>
        private DailiesListItem mItem;
        private AchievementInfo mInfo;

        const uint kColorGreen = 0xD0FD1E;
        const uint kColorBlue = 0x4E8BC5;
        const uint kColorLightPurple = 0xB996CD;
        const uint kColorProgressComplete = 0x14002D;

        /// <summary>
        /// Buttons added directly to mItem. While the list is non-empty, SetupRewardsList does
        /// nothing, so the buttons are built once per bound row and cleared on disposal.
        /// </summary>
        private List< RewardButton > RewardButtons;
        private MoreRewardsButton MoreRewardsBtn;

        public DailiesItemController( AchievementInfo info, ScrollingList list)
        {
            mInfo = info;
            mList = list;
            // Fires for every row the list disposes; OnItemDisposed acts only when that row is
            // mItem.
            mList.ItemDisposed += OnItemDisposed;
            RewardButtons = new List< RewardButton >();
            mEnergyTimer.Callback = UpdateEnergyTimeRemaining;
        }

        /// <summary>
        /// Reapplies to the last bound row. If OnItemDisposed has cleared mItem, Apply logs an
        /// error and changes nothing.
        /// </summary>
        public void Update( ActivityInfo info, int index )
        {
            mInfo = info;
            Apply( mItem, index );
        }

        public void UpdateTimers()
        {
            // A null mInfo makes the comparison false, so the timer is not ticked.
            if (mInfo?.activitySubtype == ActivitySubType.Free)
            {
                mEnergyTimer.Update();
            }
        }
        /// <summary>
        /// Frame selection must come before any field access, because each frame label exposes its
        /// own set of child fields. The title handler is added on every call and removed only in
        /// OnItemDisposed, so repeated Apply calls on one item add it again.
        /// </summary>
        public void Apply( DailiesListItem item, int index )
        {
            if( mInfo == null || item == null )
            {
                // Only logs; no field is changed, and mItem keeps its previous row.
                LogUtils.Error(string.Format("Info({0}) or Item({1}) is null.", mInfo, item));
            }
            else
            {
                mItem = item;
                mItem.Name = string.Format("item{0}", index);

                int currentValue = mInfo.currValue;
                bool hasTarget  = mInfo.targetValue > 0;
                // A targetValue of 0 or less counts as complete whenever currValue reaches it. For
                // example, target 0 and current 0 give no progress bar, a visible claim button and
                // a hidden go button.
                bool isComplete = currentValue >= mInfo.targetValue;
                if( mInfo.activityType == ActivityType.Achievement || mInfo.activityType == ActivityType.NonIncrementalAchievement )
                {
                    item.GotoAndStop(kAchievementFrameLabel);
                    mItem.BigTitleTF.TextChanged += BigTitleTF_TextChanged;
                }
                else if( mInfo.activitySubtype == ActivitySubType.CompleteAllDailies )
                {
                    item.GotoAndStop(kCompleteAllDailiesFrameLabel);

                    mItem.ProgressBanner.Visible = !isComplete;
                    mItem.ProgressBannerReady.Visible = isComplete;
                    // The minifig backer and the two banners follow completion, and only one of
                    // the two banners is shown.
                    mItem.MinifigBackerImage.GotoAndStop(isComplete ? kReadyFrameLabel : kInProgressFrameLabel);
                    
                    item.BigTitleTF.TextColor = 0xFFFFFF;
                    item.BigTitleTF.TextChanged += BigTitleTF_TextChanged;

                    item.DescriptionTF.Y = 69;
                    if( mInfo is ActivityInfo )
                    {
                        ActivityInfo tempInfo = mInfo as ActivityInfo;
                        // The minifig image is set only for ActivityInfo. A missing item is
                        // reported by the assert, and the null check below then skips the image
                        // swap.
                        MinifigItem minifig = GameDatabase.Instance?.TryGetMinifigItem( tempInfo.targetMinifigStoreId );
                        LogUtils.Assert(minifig != null, "Cannot find valid minifig item with id " + tempInfo.targetMinifigStoreId);
                        if (minifig != null)
                        {
                            item.MinifigImage.SwapImage(minifig.GetFullBustImagePath(), UIUtils.MovieClipScaleMode.ConstrainAll);
                        }
                    }

                    if (isComplete)
                    {
                        mItem.DescriptionTF.TextColor = kColorGreen;
                    }
                    else
                    {
                        mItem.DescriptionTF.TextColor = kColorBlue;
                    }
                }
                else
                {
                    item.GotoAndStop(kDailyFrameLabel);
                }

                // Both buttons use ClaimBtn's width, so they share one right-aligned slot 10 units
                // in from the backer's edge. For example, backer 600 and claim width 120 give X
                // 470 for both, and only one of them is made visible below.
                item.Backer.BG.ResizeWidth(mList.InnerBounds.Width);
                item.ClaimBtn.X = item.Backer.BG.Width - item.ClaimBtn.Width - 10;
                item.GoBtn.X = item.Backer.BG.Width - item.ClaimBtn.Width - 10;

                if ( ( mInfo.activityType == ActivityType.Achievement || mInfo.activityType == ActivityType.NonIncrementalAchievement )
                    || mInfo.activitySubtype == ActivitySubType.CompleteAllDailies)
                {
                    // These frames show BigTitleTF, and the TextChanged handler attached above
                    // positions the progress bar or banner from this title's width.
                    mItem.BigTitleTF.SetText(mInfo.title);
                }
                else if( mInfo.activitySubtype == ActivitySubType.Free)
                {
                    // The energy frames carry their own title, which UpdateEnergyTimeRemaining
                    // fills. Calling it now draws the row before the first timer tick.
                    UpdateEnergyTimeRemaining();
                    mEnergyTimer.Start();
                }
                else
                {
                    mItem.TitleTF.SetText(mInfo.title);
                }

                // Not every frame label has a description field, hence the null check.
                if ( mItem.DescriptionTF != null)
                {
                    mItem.DescriptionTF.SetText(mInfo.description);
                    mItem.DescriptionTF.Visible = true;
                }

                if (mItem.Progress != null )
                {
                    mItem.Progress.Visible = hasTarget;
                    if (hasTarget)
                    {
                        // targetValue is above 0 here, so the division is safe. For example, 3 of
                        // 5 sets the progress to 0.6.
                        mItem.Progress.SetProgress((float)currentValue / (float)mInfo.targetValue);
                        if (isComplete)
                        {
                            mItem.Progress.TF.TextColor = kColorProgressComplete;
                            mItem.Progress.TF.Alpha = 0.4f;
                        }
                        else
                        {
                            mItem.Progress.TF.TextColor = kColorLightPurple;
                            mItem.Progress.TF.Alpha = 1;
                        }
                        
                        // The shown count is capped at the target, so 7 of 5 reads "5 / 5".
                        mItem.Progress.TF.SetText(string.Format("{0} / {1}", GameMath.Min(currentValue, mInfo.targetValue), mInfo.targetValue));
                        mItem.Progress.FillBar.Visible = currentValue > 0;
                        mItem.Progress.ReadyBar.Visible = isComplete;

                        // A Daily with a target shows the progress bar instead of its description.
                        mItem.DescriptionTF.Visible = !(mInfo.activityType == ActivityType.Daily);
                    }
                    else 
                    {
                        mItem.Progress.Visible = false;
                        mItem.Progress.ReadyBar.Visible = false;
                        mItem.Progress.FillBar.Visible = false;
                    }
                }

                SetupRewardsList(mItem.Rewards);
                mItem.ClaimBtn.TF.SetText(mInfo.activityState == ActivityState.Claimed ? Localization.ENTRY.BUTTON_DONE : Localization.ENTRY.BUTTON_CLAIM);
                mItem.ClaimBtn.TF.VAlign = TextFormatVAlign.Middle;

                mItem.GoBtn.TF.SetText(Localization.ENTRY.BUTTON_GO);
                mItem.GoBtn.TF.VAlign = TextFormatVAlign.Middle;

                mItem.ClaimBtn.Visible = isComplete;
                mItem.GoBtn.Visible = !isComplete;

                // Removing before adding keeps a single tap handler per button across repeated
                // Apply calls.
                mItem.ClaimBtn.ButtonTap -= OnClaimTapped;
                mItem.GoBtn.ButtonTap -= OnGoTapped;
                mItem.ClaimBtn.ButtonTap += OnClaimTapped;
                mItem.GoBtn.ButtonTap += OnGoTapped;

                // For Free, UpdateEnergyTimeRemaining sets Disabled itself when it switches
                // between the energy frames.
                if (mInfo.activitySubtype != ActivitySubType.Free)
                    mItem.ClaimBtn.Disabled = mInfo.activityState == ActivityState.Claimed;

                mItem.GoBtn.SetupId();
                mItem.ClaimBtn.SetupId();
            }
        }

        /// <summary>
        /// For CompleteAllDailies, the banner reaches 50 past the title text, plus the progress
        /// fraction of whatever remains of 420 after the text width. For example, title X 20, text
        /// width 200 and 2 of 4 give 20+200+50+220×0.5 = 380. Other titled frames just place
        /// Progress 15 units right of the title text.
        /// </summary>
        private void BigTitleTF_TextChanged(object sender, EventArgs args)
        {
            if (mInfo.activitySubtype == ActivitySubType.CompleteAllDailies)
            {
                
                int currentValue = mInfo.currValue;
                bool isComplete = currentValue >= mInfo.targetValue;
                float sizeDiff = 420 - mItem.BigTitleTF.RawTextField.TextWidth;
                float progressBarMinWidth = mItem.BigTitleTF.X + mItem.BigTitleTF.RawTextField.TextWidth + 50 + (sizeDiff * ((float)mInfo.currValue / mInfo.targetValue));

                if (isComplete)
                {
                    mItem.ProgressBannerReady.ResizeWidth(progressBarMinWidth);
                }
                else
                {
                    mItem.ProgressBanner.ResizeWidth(progressBarMinWidth);
                }
            }
            else
            {
                mItem.Progress.X = mItem.BigTitleTF.X + mItem.BigTitleTF.RawTextField.TextWidth + 15;
            }
        }

        private void SetupRewardsList( RewardsContainer rewardsList )
        {
            if(RewardButtons.Count > 0)
            {
                return;
            }

            float btnWidth = 0.0f;
            float labelXPos = 0.0f;
            GameDatabase database = GameDatabase.Instance;
            // Rewards are drawn by RewardButtons added to mItem, so the container itself is
            // hidden.
            rewardsList.Alpha = 0;
            
            // Up to 5 rewards each get a button. With more than 5, only 4 get a button and a more
            // button follows. For example, 7 rewards give 4 buttons and the more button, while 5
            // rewards give 5 buttons.
            int size = RewardsData.Count > 5 ? 4 : RewardsData.Count;
            for( int i = 0; i < size; ++i )
            {
                RewardButton item = new RewardButton();
                if( labelXPos == 0.0f )
                {
                    // Worked out once, from the first button's width, so that five button widths
                    // end at the container's right edge; the buttons then run left to right from
                    // there.
                    labelXPos = rewardsList.X + rewardsList.Width - item.Width * 5;
                }
                btnWidth = item.Width * i;
                mItem.AddChild( item );
                item.X = labelXPos + btnWidth;
                item.Y = 13;

                CollectibleClipUtils.SwapCollectibleClipWithAmount(item.Image, RewardsData[i].StoreID, (int)RewardsData[i].Amount, 0);
                // All reward buttons share one handler, which finds the reward from the button's
                // position in RewardButtons.
                item.ButtonTap += MoreButton_ButtonTap;
                RewardButtons.Add( item );
            }

            if (RewardsData.Count > 5)
            {
                MoreRewardsBtn = new MoreRewardsButton();
                mItem.AddChild(MoreRewardsBtn);
                // btnWidth holds the offset of the last button, so adding one button width puts
                // the more button in the fifth slot.
                MoreRewardsBtn.X = labelXPos + btnWidth + RewardButtons[0].Width;
                MoreRewardsBtn.Y = 10;
                MoreRewardsBtn.ButtonTap += MoreRewardsBtn_ButtonTap;
            }
        }

        private List<Reward> RewardsData => mInfo?.rewards;
        private RewardsContainer RewardsList => mItem?.Rewards;

        void UpdateEnergyTimeRemaining()
        {
            // The looping timer can still call this after the row has been disposed, so the method
            // returns early when there is no live row.
            if (mItem == null || mItem.IsDisposed) return;

            DailyEnergyActivityInfo energyActivityInfo = mInfo as DailyEnergyActivityInfo;
            if (energyActivityInfo == null) return;
            ProfileTimeCheckerManager tcManager = PlayerProfile.Instance.ProfileTimeCheckers;

            TimeChecker nextFreeEnergyTimeChecker = tcManager.GetTimeChecker(energyActivityInfo.TimerKey);      //The timer for the next free energy
            TimeChecker expiryTimeChecker = tcManager.GetTimeChecker(energyActivityInfo.TimerExpirationKey);    //The timer for when you can't claim the energy if you dont
            DateTime currentTime = ServerTimeManager.GetInstance().GetCurrentTime();

            // An unclaimed reward whose expiry timer is running shows the ready frame; otherwise
            // the claimed frame is shown. Frame switching and layout run only when the label
            // changes, so a normal tick only rewrites the countdown text.
            if ((mInfo.activityState != ActivityState.Claimed) && expiryTimeChecker.IsRunning())
            {
                if(mItem.CurrentLabel != kEnergyReadyFrameLabel)
                {
                    mItem.GotoAndStop(kEnergyReadyFrameLabel);
                    // In this branch the state is never Claimed, so the claim button is enabled.
                    mItem.ClaimBtn.Disabled = mInfo.activityState == ActivityState.Claimed;

                    mItem.EnergyTitleTF.SetText(mInfo.title);
                    mItem.ExpiryTimer.TitleTF.AntiSpillType = AntiSpillType.Normal;
                    mItem.ExpiryTimer.TitleTF.TextColor = kColorGreen;
                    mItem.ExpiryTimer.TimerTF.TextColor = kColorGreen;
                    mItem.ExpiryTimer.TitleTF.SetText(Localization.DAILIES.DAILIES_ENERGY_EXPIRES);

                    mItem.NextTimer.TitleTF.AntiSpillType = AntiSpillType.Normal;
                    mItem.NextTimer.TitleTF.SetText(Localization.DAILIES.DAILIES_NEXT_FREE_ENERGY);

                    // The expiry timer sits 16 units right of the energy title, and in each timer
                    // its value and backer sit 8 units past its own title text.
                    mItem.ExpiryTimer.X = mItem.EnergyTitleTF.X + mItem.EnergyTitleTF.TextWidth + 16;
                    
                    mItem.ExpiryTimer.TimerTF.X = mItem.ExpiryTimer.Backer.X = mItem.ExpiryTimer.TitleTF.TextWidth + 8;
                    mItem.NextTimer.TimerTF.X = mItem.NextTimer.Backer.X = mItem.NextTimer.TitleTF.TextWidth + 8;                   
                }


                mItem.ExpiryTimer.TimerTF.IsLocalized = false;
                mItem.ExpiryTimer.TimerTF.SetText(expiryTimeChecker.GetRemainingTime(currentTime).ToHumanReadableString(true));
            }
            else
            {
                if (mItem.CurrentLabel != kEnergyClaimedFrameLabel)
                {
                    mItem.GotoAndStop(kEnergyClaimedFrameLabel);
                    mItem.ClaimBtn.Disabled = true;

                    mItem.NextTimer.TitleTF.AntiSpillType = AntiSpillType.Normal;
                    mItem.NextTimer.TitleTF.SetText(Localization.DAILIES.DAILIES_NEXT_FREE_ENERGY);

                    mItem.NextTimer.TimerTF.X = mItem.NextTimer.Backer.X = mItem.NextTimer.TitleTF.TextWidth + 8;

                }
            }

            mItem.NextTimer.TimerTF.IsLocalized = false;
            // The next-energy countdown is refreshed in both frames.
            mItem.NextTimer.TimerTF.SetText(nextFreeEnergyTimeChecker.GetRemainingTime(currentTime).ToHumanReadableString(true));
        }

        private void MoreButton_ButtonTap( object sender, EventArgs e )
        {
            if( sender is RewardButton )
            {
                int index = RewardButtons.IndexOf( sender as RewardButton );
                // Buttons were added in reward order, so the button's index is also the reward's
                // index.
                if( index < RewardsData.Count )
                {
                    ItemDescriptionPopupController popup = new ItemDescriptionPopupController( RewardsData[index].StoreID );
                    popup.PushOnTop( new PopupPushParams( true ) );
                }
            }
        }
        private void MoreRewardsBtn_ButtonTap(object sender, EventArgs e)
        {
            // The more button opens a popup listing every reward, not only those shown as buttons.
            ItemListPopupController popup = new ItemListPopupController(RewardsData);
            popup.PushQueued(null);
        }
        private void OnItemDisposed(object sender, ListViewItemEventArgs e)
        {
            if (e.DisplayItem is DailiesListItem )
            {
                DailiesListItem item = e.DisplayItem as DailiesListItem;
                if (mItem == item)
                {
                    mItem.ClaimBtn.ButtonTap -= OnClaimTapped;
                    mItem.GoBtn.ButtonTap -= OnGoTapped;

                    if (mInfo.activityType == ActivityType.Achievement || mInfo.activityType == ActivityType.NonIncrementalAchievement
                        || mInfo.activitySubtype == ActivitySubType.CompleteAllDailies)
                    {
                        item.BigTitleTF.TextChanged -= BigTitleTF_TextChanged;
                    }

                    foreach (RewardButton btn in RewardButtons)
                    {
                        btn.ButtonTap -= MoreButton_ButtonTap;
                        item.RemoveChild( btn );
                    }
                    RewardButtons.Clear();
                    
                    if (MoreRewardsBtn != null)
                    {
                        MoreRewardsBtn.ButtonTap -= MoreRewardsBtn_ButtonTap;
                        mItem.RemoveChild(MoreRewardsBtn);
                        MoreRewardsBtn = null;
                    }

                    // With mItem cleared, energy updates stop and Update logs an error until Apply
                    // binds a row again.
                    mItem = null;
                }
            }
        }

        private void OnGoTapped( object sender, EventArgs e)
        {
            // Both tap events pass whichever info was most recently set by the constructor or
            // Update.
            OnGoToActivity?.Invoke( mInfo );
        }

        public event Action< AchievementInfo > OnGoToActivity;

        private void OnClaimTapped( object sender, EventArgs e)
        {
            OnAttemptClaim?.Invoke( mInfo );
        }

        public event Action< AchievementInfo > OnAttemptClaim;
    }
}
