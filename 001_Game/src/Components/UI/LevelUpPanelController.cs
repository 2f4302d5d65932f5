/*
 * Runs a side panel where the player picks a target level for one unlocked minifig, chosen by
 * store id, and pays for it with XP and soft currency from the inventory. SetData clears running
 * animations and calls SetWidget, which works out the highest affordable level and sends level,
 * experience, limits and progress to the LevelingWidgetController. Widget events (drag, change,
 * add, drop, end of bar) then update TargetLevel, the cost text and the level button. A bar
 * position is a 0..1 fraction mapped linearly between MinifigLevel and PlayerLevel, and costs are
 * summed per level from database tables. A confirmed purchase updates inventory and minifig, fires
 * a server request and tracking events, and ShowStats counts each stat row up on chained timers
 * that StopAll can cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Util;
using Game.Utils;
using Common;
using static Game.Tutorial;
using UserInterface;
using SwfInterface;
using SwfInterface.LevelUpPanel;

namespace Game.Components.UI
{
    /// <summary>
    /// T is the panel-type enumeration shared with the other side panels; Type converts the LevelUp
    /// value into T by boxing it through object.
    /// </summary>
    public class LevelUpPanelController<T> : SidePanelControllerBase<T>
        where T : struct, IConvertible
    {
        /// <summary>
        /// Raised on every count-up tick of the extra power row in OnTickUpStat, with the value
        /// currently displayed.
        /// </summary>
        public event Action<int> OnTickUpPower;

        /// <summary>
        /// Raised once per successful purchase in OnLevelUpPressed, after the stats animation has
        /// been started.
        /// </summary>
        public event Action OnTriggerLevelAnim;

        public override T Type => (T)(object)MinifigDetailsMenuController.PanelType.LevelUp;

        private SwfLevelUpPanelMenuView mView;
        /// <summary>
        /// While this is null or empty, MinifigLevel and MinifigExperience report 0, so every cost
        /// and bar calculation starts from level 0.
        /// </summary>
        private String mStoreId;

        /// <summary>
        /// Most panel state changes start from this widget's events, which are wired in the
        /// constructor.
        /// </summary>
        private LevelingWidgetController mLevelWidget;

        /// <summary>
        /// The order matters: stats list row i shows kAffectedAttributeIds[i], and the row whose
        /// index equals the array length (3) is the extra power row, so the list holds Length + 1 =
        /// 4 rows.
        /// </summary>
        private static readonly MinifigAttributeId[] kAffectedAttributeIds =
        {
            MinifigAttributeId.MaxHP,
            MinifigAttributeId.Attack,
            MinifigAttributeId.Defence
        };

        /// <summary>
        /// Fires once at kStatsTickTime + kStatsFadeInTime (2500 + 500 = 3000) and puts the widget
        /// back in place of the stats.
        /// </summary>
        private Timer mAllStatsTimer;
        /// <summary>
        /// One-shot timer started by WaitForReset that rebuilds the widget after a purchase.
        /// </summary>
        private Timer mResetDelayTimer;

        /// <summary>
        /// Ticks every kInBetweenStatsDelay and carries the index of the next row to pop in.
        /// </summary>
        private TimerWrapper mSingleStatTimer;
        /// <summary>
        /// Holds each running per-row count-up timer so StopAll can stop it; OnTickUpStat removes a
        /// timer once its row finishes.
        /// </summary>
        private List<TimerWrapper> mTickUpStatsTimers = new List<TimerWrapper>();

        /// <summary>
        /// Tags all tweens of the not-enough-XP popup so SetWidget and StopAll can kill them as a
        /// group.
        /// </summary>
        private const int kInsufficientXPTweenTag = 1739527;

        /// <summary>
        /// Tags the ShowStats fade tweens so StopAll can kill them.
        /// </summary>
        private const int kAnimationTag = 3493430;
        private const int kStatsFadeInTime = 500;
        private const int kStatsTickTime = 2500;
        private const int kInBetweenStatsDelay = 100;
        private const int kTextPopAnimTime = 400;
        /// <summary>
        /// Each count-up timer ticks every ceil(300 * 0.05) = 15 and moves Percent up by 0.05, so a
        /// row takes about 20 ticks to reach its new value.
        /// </summary>
        private const int kStatTickTime = 300;
        /// <summary>
        /// Delay before WaitForReset rebuilds the widget after a purchase.
        /// </summary>
        private const int kResetDelayMS = 3000;

        private BigRankButton LevelBtn => mView?.LevelBtn;
        private LevelUpList StatsList => mView?.Stats.StatList;

        private TweenLite mAnimationTween;

        /// <summary>
        /// The level the player has chosen. Add and drop keep it between MinifigLevel and MaxLevel,
        /// UpdateLevelWidget sets it from the bar position, and SetWidget resets it.
        /// </summary>
        private int TargetLevel { get; set; }
        /// <summary>
        /// Floored at 2, so a player level of 1 still gives the bar a range of at least one level
        /// above level 1.
        /// </summary>
        private int PlayerLevel => Math.Max(PlayerProfile.Instance.PlayerLevel, 2);
        /// <summary>
        /// Highest level the XP stash can pay for, set by SetWidget from GetMaxTrainableLevel.
        /// </summary>
        private int MaxLevel { get; set; }

        private int MinifigLevel
        {
            get
            {
                // No minifig selected yet, so report level 0.
                if (String.IsNullOrEmpty(mStoreId))
                {
                    return 0;
                }

                //To avoid Minifig data is null.
                if (MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mStoreId) == null)
                {
                    return 0;
                }
                return MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mStoreId).Growth.Level;
            }
        }

        /// <summary>
        /// Same guards as MinifigLevel: gives 0 when there is no store id or no unlocked minifig,
        /// otherwise the XP already earned toward the next level.
        /// </summary>
        private int MinifigExperience
        {
            get
            {
                if (String.IsNullOrEmpty(mStoreId))
                {
                    return 0;
                }

                //To avoid Minifig data is null.
                if (MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mStoreId) == null)
                {
                    return 0;
                }
                return MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mStoreId).Growth.Experience;
            }
        }

        /// <summary>
        /// XP summed over the levels from MinifigLevel to TargetLevel, minus the progress already
        /// earned. Example: levels 6 and 7 need 100 and 150 and the minifig holds 30, so going from
        /// 5 to 7 costs 250 - 30 = 220. When TargetLevel equals MinifigLevel this is
        /// -MinifigExperience, never positive, so CanMinifigLevelUp(true) is false.
        /// </summary>
        private long TotalXPUsed => GetRequiredExperienceToReach(MinifigLevel, TargetLevel) - MinifigExperience;
        /// <summary>
        /// Unlike XP, the currency cost takes no account of progress already made inside the
        /// current level.
        /// </summary>
        private long TotalCurrencyUsed => GetRequiredCurrencyToReach(MinifigLevel, TargetLevel);

        public LevelUpPanelController()
        {
            // The view is created here, so it exists before Init puts it on the menu layer and
            // before SetData fills it.
            mView = UIRootNode.Instance.GameSwfManager.CreateManagedSwfObject<SwfLevelUpPanelMenuView>();
            mView.TitleTF.SetText(Localization.ENTRY.BUTTON_LEVEL_UP);
            mView.XpStash.SubtitleTF.SetText(Localization.ENTRY.TITLE_AVAILABLE_MATERIALS);

            mView.CloseBtn.ButtonTap += (sender, args) => RaiseCloseEvent();
            LevelBtn.TF.SetText(Localization.ENTRY.BUTTON_LEVEL_UP);
            mView.LevelUp.TitleTF.SetText(Localization.ENTRY.MINIFIG_LEVEL_UP);
            mView.MaxLevel.TitleTF.SetText(Localization.ENTRY.MAX_LEVEL_OBTAINED);
            mView.MaxLevel.TipTF.SetText(Localization.ENTRY.MAX_LEVEL_TIP);
            mView.MaxLevel.MaxLevel.MaxTF.SetText(Localization.ENTRY.MAX_LEVEL);

            LevelBtn.CostTF.SetText(0);
            LevelBtn.Highlighted = true;
            // Buying happens only through this tap; the widget only changes TargetLevel.
            LevelBtn.ButtonTap += OnLevelUpPressed;
            LevelBtn.SetupId();

            mView.InsufficientXP.InsufficientTF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_AUTOFIT;

            mLevelWidget = new LevelingWidgetController(mView.LevelWidget);
            mLevelWidget.OnChanged += OnWidgetChanged;
            mLevelWidget.OnDragging += OnWidgetDragging;
            mLevelWidget.OnHitEndOfBar += OnWidgetHitEndOfBar;
            // The widget reports the remaining stash XP, and it goes straight into the stash
            // label.
            mLevelWidget.OnSetXP += (remainingXP) => mView.XpStash.XpAmountTF.SetText(remainingXP);
            mLevelWidget.OnRequestAddLevel += OnWidgetLevelAdd;
            mLevelWidget.OnRequestDropLevel += OnWidgetLevelDrop;

            SetupLists();
        }

        private void OnWidgetChanged(float percentage)
        {
            // Snap is requested, so a released handle settles on a whole level, or on the furthest
            // affordable point if it is near it, before TargetLevel is recomputed.
            UpdateLevelWidget(percentage, true);
            RefreshCurrencyCost();

            // Runs after UpdateLevelWidget because TotalXPUsed and the stash remainder depend on
            // the TargetLevel it just set.
            mLevelWidget.SetExperience(TotalXPUsed, GetRemainingXPInStash());

            // disable / enable level button
            DisableLevelButton(!CanMinifigLevelUp(true));

            // The widget is told whether the chosen level is the affordable maximum, and the
            // not-enough-XP check is re-armed for the next hit on the end of the bar.
            mLevelWidget.BarIsAtMax = TargetLevel == MaxLevel;
            mLevelWidget.CheckForNotEnoughXP = true;
        }

        private void OnWidgetDragging(float percentage)
        {
            UpdateLevelWidget(percentage, true);
        }

        private void OnWidgetHitEndOfBar()
        {
            // Acts only when the check is armed and the player is already at the affordable
            // maximum; disarming it at once stops repeated hits from stacking popups.
            if (mLevelWidget.CheckForNotEnoughXP && TargetLevel == MaxLevel)
            {
                mLevelWidget.CheckForNotEnoughXP = false;
                // Shows the popup only when PlayerLevel would still allow a higher level, so a
                // shortage of XP is the limit, and only when the popup is fully hidden.
                if (TargetLevel < PlayerLevel && mView.InsufficientXP.Alpha == 0)
                {
                    // XP needed to reach the next level from MinifigLevel minus the whole stash;
                    // for example 300 needed with 220 in the stash shows 80.
                    var missingXP = GetRequiredExperienceToReach(MinifigLevel, TargetLevel + 1) - GetTotalAvailableXP();
                    mView.InsufficientXP.InsufficientTF.SetText(Localization.ENTRY.NOT_ENOUGH_XP, missingXP);
                    // The popup background grows with the text height, plus 22 of padding, because
                    // the text field auto-fits long translations.
                    mView.InsufficientXP.BG.ResizeHeight(mView.InsufficientXP.InsufficientTF.RawTextField.TextHeight + 22);
                    // Fades in, then after an 800 delay fades out, and only then re-arms
                    // CheckForNotEnoughXP. Both tweens carry the popup tag so a later SetWidget or
                    // StopAll can cancel the whole sequence.
                    TweenLite.To(mView.InsufficientXP, kInBetweenStatsDelay, new TweenLiteArgs(alpha: 1)
                                                                                                {
                                                                                                OnComplete = (x, y) =>
                                                                                                {
                                                                                                    TweenLite.To(mView.InsufficientXP, kStatTickTime, new TweenLiteArgs(alpha: 0, delay: 800)
                                                                                                                                                                       {
                                                                                                                                                                       OnComplete =
                                                                                                                                                                                (x_, y_) =>
                                                                                                                                                                                {
                                                                                                                                                                                    mLevelWidget.CheckForNotEnoughXP = true;
                                                                                                                                                                                }
                                                                                                                                                                       }, kInsufficientXPTweenTag);
                                                                                                }
                }, kInsufficientXPTweenTag);
                }
                // The handle wiggles on every armed hit at the maximum, even when the popup is
                // skipped.
                mLevelWidget.AnimateHandleWiggle();
            }
        }

        private void OnWidgetLevelAdd()
        {
            // Clamped at MaxLevel, so pressing add at level 7 with MaxLevel 7 keeps 7.
            TargetLevel = (int)GameMath.Min(TargetLevel + 1, MaxLevel);
            RefreshCurrencyCost();
            // UpdateLevelWidget runs without snap and with flooring, and sets TargetLevel again
            // from the bar position of the clamped level.
            UpdateLevelWidget(GetPercentageOfMax(TargetLevel), false);
            mLevelWidget.SetExperience(TotalXPUsed, GetRemainingXPInStash());
        }

        private void OnWidgetLevelDrop()
        {
            // Never drops below the minifig's current level, so the XP cost cannot be negative
            // from this path.
            TargetLevel = (int)GameMath.Max(TargetLevel - 1, MinifigLevel);
            RefreshCurrencyCost();
            UpdateLevelWidget(GetPercentageOfMax(TargetLevel), false);
            mLevelWidget.SetExperience(TotalXPUsed, GetRemainingXPInStash());
        }

        private void UpdateLevelWidget(float progress, bool snap = false, bool floor = true)
        {
            // Snapping: within 0.05 of the furthest affordable position the bar snaps there,
            // otherwise to the nearest whole level. Example with MinifigLevel 5 and PlayerLevel
            // 10: 0.47 maps to 7.35, rounds to 7 and snaps to 0.4, while 0.59 next to a maximum of
            // 0.62 snaps to 0.62.
            if (snap)
            {
                float maxPercent = GetMaxPercentage();
                if (GameMath.Abs(progress - maxPercent) < .05f)
                {
                    progress = maxPercent;
                }
                else
                {
                    progress = GetClosestLevelPercentage(progress);
                }
            }

            // Flooring gives the highest whole level the bar fully covers; 0.62 gives 5 + 3.1 =
            // 8.1, which floors to 8.
            TargetLevel = GetClosestLevel(progress, floor);

            // TargetLevel is written before this call, so the widget and the later button check
            // both see the new level.
            mLevelWidget.SetProgress(progress, !snap);
            mLevelWidget.SetLevel(TargetLevel, false);

            // disable / enable level button
            DisableLevelButton(!CanMinifigLevelUp(true));
        }

        private void DisableLevelButton(bool toDisable = true)
        {
            // Sets Disabled on the level button. The cost text colour is written back only when
            // its RGB, taken with alpha 128, matches the fixed colour built on the next line.
            var defaultTextColor = LevelBtn.CostTF.TextColor;
            var greyColor = ColorUtils.Color32FromRGB(0xFF4E00, 128);
            var btnCostColor = ColorUtils.Color32FromRGB(defaultTextColor, 128); // arbitrary alpha value
            LevelBtn.Disabled = toDisable;
            // if the color hasn't been changed
            if (btnCostColor.ToARGB() == greyColor.ToARGB())
            {
                LevelBtn.CostTF.TextColor = defaultTextColor;
            }
        }

        private bool CanMinifigLevelUp(bool checkXPOnly = false)
        {
            var playerInventory = PlayerProfile.Instance.InventoryData;
            var totalXP = TotalXPUsed;
            // The XP-only check just asks whether the chosen target is above the current level;
            // the full check lets the manager decide using XP and currency cast to int.
            if (checkXPOnly)
            {
                return totalXP > 0;
            }
            else
            {
                return MinifigManagerComponent.Instance.CanMinifigLevelUp(mStoreId, (int)totalXP, (int)TotalCurrencyUsed);
            }
        }

        private void SetupLists()
        {
            // Rows are StatListItem objects stacked vertically; each one is filled in
            // OnStatsListItemSet when the list assigns it a data index.
            StatsList.Init(typeof(StatListItem), new VerticalLayout(), true);
            StatsList.OnItemSet += OnStatsListItemSet;
        }

        private void OnStatsListItemSet(MovieClip sender, int index)
        {
            // Compares attributes at one level below the minifig's current growth with the current
            // ones, so the added amount always covers a single level, however many the last
            // purchase bought. The minifig must be unlocked, because minifigData is used without a
            // null check.
            IMinifigAttributesCalculator attributeCalculator = GameDatabase.Instance.GetMinifigAttributesCalculator(mStoreId);
            var minifigData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mStoreId);

            MinifigGrowth previousGrowth = new MinifigGrowth(minifigData.Growth);
            previousGrowth.Level -= 1;

            MinifigAttributes previousAttributes = attributeCalculator.GetAttributes(previousGrowth);
            MinifigAttributes currentAttributes = attributeCalculator.GetAttributes(minifigData.Growth);

            var item = sender as StatListItem;
            if (index < kAffectedAttributeIds.Length)
            {
                var attribute = kAffectedAttributeIds[index];
                var oldValue = previousAttributes[attribute];
                var change = currentAttributes[attribute] - oldValue;
                item.TitleTF.SetText(attribute.LocName());
                item.StatTF.SetText(oldValue.ToString());

                item.AddedTF.SetText(Localization.ENTRY.ADD_AMOUNT, change);
            }
            else
            {
                // The extra row shows power level, worked out by the calculator from each
                // attribute set.
                double oldValue = attributeCalculator.GetPowerLevel(previousAttributes);
                double change = attributeCalculator.GetPowerLevel(currentAttributes) - oldValue;
                string title = Localization.ENTRY.STAT_POWER;
                item.TitleTF.SetText(title);
                item.StatTF.SetText(oldValue.ToString());

                item.AddedTF.SetText(Localization.ENTRY.ADD_AMOUNT, change);
            }

            // PopInStatIncrease later sets this to 1 with a pop animation, row by row.
            item.AddedTF.Alpha = 0; // all stat icons start hidden
        }

        private void OnLevelUpPressed(Object sender, EventArgs e)
        {
            // Costs are read before anything changes, because SetMinifigLevel moves MinifigLevel
            // and would change TotalXPUsed and TotalCurrencyUsed.
            long currencyCost = TotalCurrencyUsed;
            long xpCost = TotalXPUsed;
            if (CanMinifigLevelUp())
            {
                // Both resources are deducted by adding negative amounts to the inventory.
                PlayerProfile.Instance.InventoryData.AddItem("MinifigXP", -1 * xpCost);
                PlayerProfile.Instance.InventoryData.AddItem("SoftCurrency", -1 * currencyCost);
                // GetRemainingXP becomes the minifig's stored experience at the new level.
                MinifigManagerComponent.Instance.SetMinifigLevel(mStoreId, TargetLevel, GetRemainingXP());

                // The server request goes out only when the updated minifig's experience can be
                // read; the task is not awaited.
                if (MinifigManagerComponent.Instance?.GetUnlockedMinifigByStoreId(mStoreId)?.Growth?.Experience is int experience)
                {
                    Task task = TorNetServerManager.Instance.SendLevelUpMinifig(mStoreId, xpCost, currencyCost, TargetLevel, experience);
                    MoreAsync.FireAndForgetTask(task);
                }

                TrackingEventHelper.CreateCurrencySpentEvent(TRACKING_CURRENCY.TRACKING_CURRENCY_SOFT_CURRENCY_1,
                                                             (int)currencyCost,
                                                             TrackingEventHelper.GetInternalItemID(mStoreId),
                                                             TargetLevel,
                                                             1,
                                                             TRACKING_SCREEN.TRACKING_SCREEN_MINIFIG_DETAILS,
                                                             TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_MINIFIGURE_LEVEL_UP,
                                                             0);
                TrackingEventHelper.CreateMinifigLevelUpEvent(mStoreId, TargetLevel);

                // SetWidget(true) resets TargetLevel to the new level and starts the delayed
                // rebuild, while ShowStats plays the stat animation on top.
                SetWidget(true);
                ShowStats();
                RaiseUpdateEvent();
                OnTriggerLevelAnim?.Invoke();
                GameSoundManager.Instance.PlaySound("play_menu_minifigs_level_up");
            }
            else
            {
                // This branch runs whenever the manager check fails, and it always reports the
                // currency shortfall; owning 320 against a cost of 500 asks for 180.
                long softOwned = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
                long numSoftNeeded = currencyCost - softOwned;
                var notEnoughResourcesQueue = new NotEnoughResourcesPopupController("SoftCurrency", numSoftNeeded);
                notEnoughResourcesQueue.PushQueued();
            }
        }

        public override void Init()
        {
            // Hiding without animation moves the panel off-screen and turns off input until Show
            // is called.
            UIRootNode.Instance.AddToLayer(UILayer.Menu, mView);
            SetupLayout();
            Hide(false);
        }

        public void SetupLayout()
        {
            // Anchors the panel under the freemium bar and to the right edge, with the button 20
            // and the widget 136 above the bottom.
            mView.LegoAnchor(VerticalAnchor.TOP, FreemiumBarBtm);
            mView.LegoAnchor(HorizontalAnchor.RIGHT);
            (mView.LevelBtn as Control).Anchor(VerticalAnchor.BOTTOM, 20f);
            (mView.LevelWidget as Control).Anchor(VerticalAnchor.BOTTOM, 136f);
        }

        private void ResizePanelToScreen(object sender = null, EventArgs e = null)
        {
            // The background fills the scaled screen height below the freemium bar; Show
            // subscribes this to stage resizes and Hide unsubscribes it.
            var height = UIRootNode.Instance.ScaledBounds.Height - FreemiumBarBtm;
            mView.BG.ResizeHeight(height);
        }

        public override void SetData(String storeId)
        {
            // Stops timers and tweens left from a previous minifig so they cannot update the new
            // rows.
            StopAll();

            mStoreId = storeId;
            // Setting the length makes the list refill its rows through OnStatsListItemSet; the
            // backer is sized for 3 + 1 rows at 36 each, 144 in total.
            StatsList.DataLength = kAffectedAttributeIds.Length + 1;
            mView.Stats.StatModBacker.ResizeHeight(36f * (Math.Min(kAffectedAttributeIds.Length, 6) + 1));//visually 1 extra item

            // reset visuals, and disable inputs
            mView.Stats.Visible = false;
            mView.LevelUp.Visible = false;

            // Not a reset, so TargetLevel starts at MaxLevel and the bar animates out to the
            // furthest affordable level.
            SetWidget();

            // SetWidget just disabled the button; it is enabled again only if the target is above
            // the current level, and it shines only if the full XP and currency check passes.
            if (CanMinifigLevelUp(true))
            {
                DisableLevelButton(false);
            }

            if (CanMinifigLevelUp())
            {
                LevelBtn.PlayShineAnimation(180, true);
            }

            // Restores the alphas that a ShowStats run on a previous minifig may have faded to 0.
            mView.LevelWidget.Alpha = 1;
            LevelBtn.Alpha = 1;
            mView.Stats.Visible = false;
            mView.LevelUp.Visible = false;
            mView.XpStash.Visible = true;
        }

        private void SetWidget(bool reset = false)
        {
            // An unknown or locked minifig leaves the widget as it was.
            var minifigData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mStoreId);
            if (minifigData == null)
            {
                return;
            }

            // MaxLevel must be set before TargetLevel, which copies it on the non-reset path.
            MaxLevel = GetMaxTrainableLevel();
            TargetLevel = reset ? MinifigLevel : MaxLevel;

            DisableLevelButton();

            // At PlayerLevel the button and widget are replaced by the max-level view.
            SetMaxLevelState(MinifigLevel == PlayerLevel);

            mLevelWidget.Init(mStoreId);
            mLevelWidget.SetLevel(MinifigLevel, false);
            mLevelWidget.SetExperience(0, GetRemainingXPInStash());

            RefreshCurrencyCost();

            // The fraction of the XP needed for level MaxLevel + 1 that current experience covers,
            // or 0 when the minifig is already at MaxLevel; with the bar position of MaxLevel it
            // bounds how far the handle can go.
            var maxPercentage = MinifigLevel < MaxLevel ? GetPercentageOfLevel(MaxLevel, minifigData.Growth.Experience) : 0;
            var maxPercentageOfMax = GetPercentageOfMax(MaxLevel);
            // Bar position of the chosen level; for MinifigLevel 5, PlayerLevel 10 and target 8
            // this is 0.6.
            var savedPercentage = LerpLevel(MinifigLevel, PlayerLevel, TargetLevel);

            mLevelWidget.SetLimit(maxPercentage, maxPercentageOfMax);

            if (reset)
            {
                // After a purchase the bar animates over 250 to the limit fraction, and
                // WaitForReset rebuilds the normal state after kResetDelayMS.
                mLevelWidget.SetProgress(maxPercentage, true, 250);
                mLevelWidget.SetExperience(TotalXPUsed, GetRemainingXPInStash());
                mLevelWidget.SetMinMaxLevels(MinifigLevel, MaxLevel, PlayerLevel);
                WaitForReset();
            }
            else
            {
                // Animates the bar over 250; when it lands, the callback sets the level label,
                // plays a drag hint when the target is below the maximum, and updates the button.
                mLevelWidget.SetProgress(savedPercentage, maxPercentage, true, 250, (x, y) =>
                                                                             {
                                                                                mLevelWidget.SetLevel(TargetLevel, true);
                                                                                // if we're not at the max level, fake a drag to notify players
                                                                                if (TargetLevel < MaxLevel)
                                                                                {
                                                                                    mLevelWidget.TryPlayDragAnim();
                                                                                }
                                                                                // disable / enable level button
                                                                                DisableLevelButton(!CanMinifigLevelUp(true));
                                                                             });
                mLevelWidget.SetExperience(TotalXPUsed, GetRemainingXPInStash());
                mLevelWidget.SetMinMaxLevels(MinifigLevel, MaxLevel, PlayerLevel);

                // Cancels any running not-enough-XP popup sequence and hides it, so it does not
                // carry over to the new state.
                TweenMax.KillAllByTag(kInsufficientXPTweenTag);
                mView.InsufficientXP.Alpha = 0;
            }
        }

        private void SetMaxLevelState(bool isMaxLevel)
        {
            // Both level labels of the max-level view show the minifig's current level even while
            // that view is hidden.
            mView.MaxLevel.Level.TF.SetText(MinifigLevel);
            mView.MaxLevel.MaxLevel.LevelTF.SetText(MinifigLevel);
            LevelBtn.Visible = !isMaxLevel;
            mView.LevelWidget.Visible = !isMaxLevel;
            mView.MaxLevel.Visible = isMaxLevel;
        }

        private void WaitForReset()
        {
            // A new timer is made on each call; when it fires it stops itself and rebuilds the
            // widget without reset, but only while the view is still on a stage.
            mResetDelayTimer = new Timer(kResetDelayMS);
            mResetDelayTimer.Tick += (x, y) =>
            {
                mResetDelayTimer.Stop();
                if (mView?.Stage != null) SetWidget();
            };
            mResetDelayTimer.Start();
        }

        public override void Hide(bool animate, Action callback = null)
        {
            // Kills any slide in progress so two tweens never move the view at once.
            mAnimationTween?.Kill();

            var viewport = UIRootNode.Instance.LocalViewport;

            float freemiumBarHeight = 0;
            var freemiumBar = FreemiumBarController.Instance;
            if (freemiumBar != null)
            {
                freemiumBarHeight = freemiumBar.ViewButtonDimensions.Height;
                viewport.Height -= freemiumBarHeight;
            }

            // Moves the panel one full viewport width to the right, off-screen; without animation
            // the callback runs at once.
            float xOffset = viewport.Width;
            if (animate)
            {
                mAnimationTween = TweenLite.To(mView, 250, new TweenLiteArgs(x: xOffset, alpha: 0, onComplete: (tween, param) => callback?.Invoke()));
            }
            else
            {
                mView.X = xOffset;
                mView.Alpha = 0;
                callback?.Invoke();
            }

            // Input is turned off right away, even while the slide-out tween is still running.
            mView.MouseEnabled = false;
            mView.MouseChildren = false;
            IsVisible = false;

            // remove all listeners from the stage
            mView.Stage.StageResized -= ResizePanelToScreen;
        }

        public override void Show(bool animate, Action callback = null)
        {
            mAnimationTween?.Kill();

            var viewport = UIRootNode.Instance.LocalViewport;

            float freemiumBarHeight = 0;
            var freemiumBar = FreemiumBarController.Instance;
            if (freemiumBar != null)
            {
                freemiumBarHeight = freemiumBar.ViewButtonDimensions.Height;
                viewport.Height -= freemiumBarHeight;
            }

            // Rests the panel against the right edge, inside the safe-area inset; a 1920 viewport,
            // 600 background and 40 inset give x = 1280.
            float xOffset = viewport.Width - mView.BG.Width - LayoutUtils.GetInsets().Right;
            if (animate)
            {
                // Snapping off-screen first makes the slide start from the right edge, and it also
                // removes the resize handler so the line below does not add it twice.
                Hide(false);
                mAnimationTween = TweenLite.To(mView, 250, new TweenLiteArgs(x: xOffset, alpha: 1, onComplete: (tween, param) => callback?.Invoke()));
            }
            else
            {
                mView.X = xOffset;
                mView.Alpha = 1;
                callback?.Invoke();
            }

            mView.MouseEnabled = true;
            mView.MouseChildren = true;
            IsVisible = true;

            mView.Stage.StageResized += ResizePanelToScreen;

            // Sizes the background once now, since the resize event fires only on later stage
            // changes.
            ResizePanelToScreen();

            // refresh potential tip circle after animation
            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.MinifigLevelUp);
        }

        public override void OnDestroy()
        {
            // Runs the base teardown, then stops timers and tweens before the view leaves the menu
            // layer, so no callback touches it afterwards.
            base.OnDestroy();
            StopAll();

            mView.Stage.StageResized -= ResizePanelToScreen;
            UIRootNode.Instance.RemoveFromLayer(UILayer.Menu, mView);
        }

        private void StopAll()
        {
            mAllStatsTimer?.Stop();
            mResetDelayTimer?.Stop();
            mSingleStatTimer?.Stop();
            // Loops over a copy because Remove changes the list, and changing it inside a foreach
            // over the same list would throw.
            foreach (var t in mTickUpStatsTimers.ToList())
            {
                t.Stop();
                mTickUpStatsTimers.Remove(t);
            }

            TweenMax.KillAllByTag(kInsufficientXPTweenTag);
            TweenMax.KillAllByTag(kAnimationTag);
        }

        public void ShowStats()
        {
            // Sequence: hide the stash, fade the stats and level-up views in and the widget and
            // button out over kStatsFadeInTime, pop the rows in once the stats fade ends, and put
            // everything back after 3000.
            mView.XpStash.Visible = false;

            TweenDelegate OnStatsAdded =
                (tween, pos) =>
                {
                    // for every stat slot (max 6), add a delay and pop in
                    mSingleStatTimer = new TimerWrapper(kInBetweenStatsDelay, 0);
                    mSingleStatTimer.Tick += PopInStatIncrease;
                    mSingleStatTimer.Start();
                };

            // level is static, so it's fine to just set it here
            mView.LevelUp.Level.TF.SetText(MinifigLevel);

            // we need to show the stats and level up visuals
            mView.Stats.Visible = true;
            mView.LevelUp.Visible = true;

            // fade them in (we don't want them popping)
            mView.LevelWidget.Alpha = 1;
            // The widget and button are set fully visible before they fade to 0, so every run
            // fades from the same starting point.
            LevelBtn.Alpha = 1;
            mView.Stats.Alpha = 0;
            mView.LevelUp.Alpha = 0;

            TweenLite.To(mView.Stats, kStatsFadeInTime, new TweenLiteArgs(alpha: 1, onComplete: OnStatsAdded), kAnimationTag);
            TweenLite.To(mView.LevelUp, kStatsFadeInTime, new TweenLiteArgs(alpha: 1), kAnimationTag);
            TweenLite.To(mView.LevelWidget, kStatsFadeInTime, new TweenLiteArgs(alpha: 0), kAnimationTag);
            TweenLite.To(LevelBtn, kStatsFadeInTime, new TweenLiteArgs(alpha: 0), kAnimationTag);

            // This does not wait for the row count-ups, which keep running on their own timers
            // after the stats are hidden.
            mAllStatsTimer = new Timer(kStatsTickTime + kStatsFadeInTime);
            mAllStatsTimer.Tick += (x, y) =>
            {
                mView.LevelWidget.Alpha = 1;
                LevelBtn.Alpha = 1;
                mView.Stats.Visible = false;
                mView.LevelUp.Visible = false;
                // timer is done, get rid of the stats and show the level widget again
                mView.XpStash.Visible = true;

                mAllStatsTimer.Stop();
            };

            mAllStatsTimer.Start();
        }

        private void PopInStatIncrease(TimerWrapper timer, TimerEventArgs data)
        {
            // The timer data is the row index; once it passes the rows shown on screen, the
            // sequence stops.
            int index = (int)data.TimerData;
            if (index >= mView.Stats.StatList.List.GetDisplayedItems().Count())
            {
                timer.Stop();
                return;
            }

            //start OnTickUpStat
            StartTickUpStat(index);

            StatListItem statItem = (StatListItem)mView.Stats.StatList.GetItemAtDataIndex(index);
            RankUpItemStatAddedTextField AddedItem = statItem.AddedTF;

            // Scales the added text to 1.2 while moving its top-left by half the growth, so it
            // grows around its centre; a width of 50 moves it left by (60 - 50) / 2 = 5.
            float scaleValue = 1.2f;
            Vector2 topLeftPos = new Vector2((float)AddedItem.X, (float)AddedItem.Y);
            Vector2 smallScaleTopLeftPos = new Vector2((float)AddedItem.X - (AddedItem.Width * scaleValue - AddedItem.Width) / 2,
                                                       (float)AddedItem.Y - (AddedItem.Height * scaleValue - AddedItem.Height) / 2);

            // The second half of the pop returns the text to its saved position and scale 1,
            // taking kTextPopAnimTime / 2 = 200 for each half.
            TweenDelegate AnimateToTopleft = (tween, pos) =>
                                             {
                                                 Vector2 back = (Vector2)pos;
                                                 TweenLite.To(tween.Target, kTextPopAnimTime / 2, new TweenLiteArgs { X = back.X, Y = back.Y, ScaleX = 1, ScaleY = 1 });
                                             };
            
            AddedItem.Alpha = 1;
            TweenLite.To(AddedItem, kTextPopAnimTime / 2, new TweenLiteArgs
                                                          {
                                                              X = smallScaleTopLeftPos.X,
                                                              Y = smallScaleTopLeftPos.Y,
                                                              ScaleX = scaleValue,
                                                              ScaleY = scaleValue,
                                                              OnComplete = AnimateToTopleft,
                                                              OnCompleteParam = topLeftPos
                                                          });

            // Sets the index for the next tick, so the rows pop in one after another,
            // kInBetweenStatsDelay apart.
            timer.SetEventArgs(index + 1);
        }

        private void StartTickUpStat(int statIndex)
        {
            // Uses the same one-level-below comparison as OnStatsListItemSet, with attribute
            // values cast to int, so the count-up starts from the old value shown in the row.
            IMinifigAttributesCalculator attributeCalculator = GameDatabase.Instance.GetMinifigAttributesCalculator(mStoreId);
            var minifigData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mStoreId);

            MinifigGrowth previousGrowth = new MinifigGrowth(minifigData.Growth);
            previousGrowth.Level -= 1;

            MinifigAttributes previousAttributes = attributeCalculator.GetAttributes(previousGrowth);
            MinifigAttributes currentAttributes = attributeCalculator.GetAttributes(minifigData.Growth);

            int oldStatValue = 0;
            int newStatValue = 0;
            if (statIndex < kAffectedAttributeIds.Length)
            {
                var attribute = kAffectedAttributeIds[statIndex];
                oldStatValue = (int)previousAttributes[attribute];
                newStatValue = (int)currentAttributes[attribute];
            }
            else
            {
                oldStatValue = attributeCalculator.GetPowerLevel(previousAttributes);
                newStatValue = attributeCalculator.GetPowerLevel(currentAttributes);
            }

            float percentIncrement = 0.05f;
            var statData = new StatTickData
            {
                StatIndex = statIndex,
                OldStatValue = oldStatValue,
                CurrentStatValue = oldStatValue,
                NewStatValue = newStatValue,
                Percent = 0,
                PercentIncrement = percentIncrement
            };

            // Tick interval ceil(300 * 0.05) = 15; the StatTickData object holds the progress and
            // is handed back to the timer on each tick.
            TimerWrapper tickUpTimer = new TimerWrapper((long)GameMath.CeilInt(kStatTickTime * percentIncrement), statData);
            tickUpTimer.Tick += OnTickUpStat;
            tickUpTimer.Start();

            // Registered so StopAll can stop this timer if the panel is reset or destroyed in the
            // middle of a count-up.
            mTickUpStatsTimers.Add(tickUpTimer);
        }

        private void OnTickUpStat(TimerWrapper timer, TimerEventArgs e)
        {
            if (mView.Stage == null)  // this fixes crashes on Android when the user closes the app right after a unit is promoted
            {
                timer.Stop();
                mTickUpStatsTimers.Remove(timer);
                return;
            }

            var statData = (StatTickData)e.TimerData;

            var statItem = (StatListItem)mView.Stats.StatList.GetItemAtDataIndex(statData.StatIndex);
            if (statItem != null)
            {
                // The shown value is the rounded-up interpolation; old 100, new 130 at Percent
                // 0.35 gives 110.5, shown as 111.
                statData.CurrentStatValue = (int)GameMath.CeilInt(GameMath.Lerp(statData.OldStatValue, statData.NewStatValue, statData.Percent));

                // figure out if we're on the last
                if (statData.Percent >= 1)
                {
                    statData.CurrentStatValue = statData.NewStatValue;
                    timer.Stop();
                    mTickUpStatsTimers.Remove(timer);

                    // special behavior for extra stat entry
                    if (statData.StatIndex == kAffectedAttributeIds.Length)
                    {
                        RaiseUpdateEvent();
                    }
                }
                else
                {
                    // record our progress on the stat
                    statData.Percent += statData.PercentIncrement;
                    timer.SetEventArgs(statData);
                }

                statItem.StatTF.Text = String.Format("{0}", statData.CurrentStatValue);

                if (statData.StatIndex == kAffectedAttributeIds.Length)
                {
                    OnTickUpPower(statData.CurrentStatValue);
                }
            }
        }

        /// <summary>
        /// Maps a bar fraction linearly from MinifigLevel to PlayerLevel; with 5 and 10, a fraction
        /// of 0.47 gives 7.35, which floors and rounds to 7.
        /// </summary>
        private int GetClosestLevel(float percentage, bool floor)
        {
            int minifigLevel = MinifigLevel;
            int playerLevel = PlayerLevel;

            int target;
            if (floor)
            {
                target = (int)GameMath.Floor(GameMath.Lerp(minifigLevel, playerLevel, percentage));
            }
            else
            {
                target = (int)GameMath.Round(GameMath.Lerp(minifigLevel, playerLevel, percentage));
            }

            return target;
        }

        private float GetClosestLevelPercentage(float percentage)
        {
            // Snaps a fraction to the start of the nearest whole level; 0.47 gives level 7 and
            // then 0.4.
            return GetPercentageOfMax(GetClosestLevel(percentage, false));
        }

        // returns the percentage based on progress to the next level
        private float GetPercentageOfLevel(int level, long experience)
        {
            // Returns experience divided by the XP needed for level + 1, for example 60 / 150 =
            // 0.4. The result is not clamped here, and it is 0 when the table has no entry or no
            // minifig is unlocked.
            var minifigData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(mStoreId);
            if (minifigData == null)
            {
                return 0;
            }

            long xpForNextLevel = GetRequiredExperienceByLevel(level + 1);
            return xpForNextLevel > 0 ? GameMath.Lerp(0, 1, (float)experience / xpForNextLevel) : 0;
        }

        // returns the percentage of the bar to fill in
        private float GetPercentageOfMax(int level, long experience = 0)
        {
            // Places a partly filled level on the bar; with MinifigLevel 5, PlayerLevel 10 and
            // level 7 at 60 of 150 XP, lerp(0.4, 0.6, 0.4) gives 0.48, clamped to 0..1.
            float percentageOfLevel = GetPercentageOfLevel(level, experience);
            float lowLevelPercentage = LerpLevel(MinifigLevel, PlayerLevel, level);
            float highLevelPercentage = LerpLevel(MinifigLevel, PlayerLevel, level + 1);
            return GameMath.Clamp(GameMath.Lerp(lowLevelPercentage, highLevelPercentage, percentageOfLevel), 0, 1);
        }

        // returns the position on the bar reached by the given experience on top of the current progress
        private float GetPositionOfMaxByExperience(long experience)
        {
            int level = MinifigLevel;
            long remainingExperience = experience + MinifigExperience;
            // Uses whole levels up while the leftover goes past one level; an exact match stays on
            // the current level at fraction 1, the same bar point as the next level's start. It
            // returns 1 on reaching PlayerLevel and 0 when the total experience is not positive.
            while (remainingExperience > 0)
            {
                if (GetPercentageOfLevel(level, remainingExperience) > 1)
                {
                    remainingExperience -= GetRequiredExperienceByLevel(level + 1);
                    level += 1;
                    if (level == PlayerLevel)
                    {
                        return 1;
                    }
                }
                else
                {
                    return GetPercentageOfMax(level, remainingExperience);
                }
            }

            return 0;
        }

        // given an arbitrary value, low, high, and target which are real numbers, calculate target as a value between low and high,
        // and solve for that value - target / (high - low) which will be a value between 0 and 1
        private float LerpLevel(float low, float high, float target)
        {
            // Gives the fraction of the way from low to high that target lies, for example (5, 10,
            // 8) gives 0.6; equal bounds give 0 so there is no division by zero.
            return high == low ? 0 : GameMath.Lerp(0, 1, (target - low) / (high - low));
        }

        private long GetRequiredExperienceToReach(int from, int to)
        {
            long experience = 0;
            // Adds the table entries for levels from + 1 through to; 5 to 7 adds the entries for 6
            // and 7, and from >= to gives 0.
            for (int level = from; level < to; ++level)
            {
                experience += GetRequiredExperienceByLevel(level + 1);
            }

            return experience;
        }

        private long GetRequiredCurrencyToReach(int from, int to)
        {
            long currency = 0;
            // Currency follows the same per-level sum as experience, from the level-up cost table.
            for (int level = from; level < to; ++level)
            {
                currency += GetRequiredCurrencyByLevel(level + 1);
            }

            return currency;
        }

        private long GetRequiredExperienceByLevel(int level)
        {
            long xpVal;
            // A missing table entry leaves 0, so that level costs nothing and the loops that use
            // it treat it as free or stop there.
            GameDatabase.Instance.ExperienceTable.TryGetValue(level, out xpVal);
            return xpVal;
        }

        private long GetRequiredCurrencyByLevel(int level)
        {
            long cost;
            GameDatabase.Instance.LevelUpCostTable.TryGetValue(level, out cost);
            return cost;
        }

        // gets the furthest percentage based on available resources and current level
        private float GetMaxPercentage()
        {
            // Example: MinifigLevel 5 with 30 XP, a stash of 200, and levels 6 and 7 needing 100
            // and 150. The total is 230, which reaches level 6 with 130 left, short of 150, so the
            // result is GetPercentageOfMax(6, 130): 0.2 + 0.2 * 0.867 ≈ 0.373 with PlayerLevel 10.
            long experience = GetTotalAvailableXP() + MinifigExperience;
            // if this is enough to get to full, we're done
            int playerLevel = PlayerLevel;
            if (experience < GetRequiredExperienceToReach(MinifigLevel, playerLevel))
            {
                int level = MinifigLevel;

                // we start off looking for the first level up beyond our current level
                while (experience > 0)
                {
                    long xpForNextLevel = GetRequiredExperienceByLevel(level + 1);
                    if (experience >= xpForNextLevel)
                    {
                        // deduct the level cost, and start looking for the next
                        level += 1;
                        experience -= xpForNextLevel;
                    }
                    else
                    {
                        break;
                    }
                }

                return GetPercentageOfMax(level, experience);
            }

            return 1;
        }

        private int GetRemainingXP()
        {
            // The result becomes the minifig's stored experience after a purchase: TotalXPUsed
            // minus the XP TargetLevel needs, floored at 0, and always 0 once TargetLevel reaches
            // PlayerLevel.
            var experience = TotalXPUsed;
            var xpRequired = GetRequiredExperienceToReach(MinifigLevel, TargetLevel) - MinifigExperience;
            var remainder = (int)GameMath.Max(0f, experience - xpRequired);
            return TargetLevel == PlayerLevel ? 0 : remainder;
        }

        private long GetRemainingXPInStash()
        {
            // The stash left after paying for the chosen target; a stash of 500 with a 220 cost
            // leaves 280, shown in the stash label by the widget.
            var experience = TotalXPUsed;
            return GetTotalAvailableXP() - experience;
        }

        // based on available XP, what level can we go to
        private int GetMaxTrainableLevel()
        {
            int resultLevel = MinifigLevel;
            // Handling a full bar first gives PlayerLevel straight away, so the loop below is
            // skipped for that case.
            if (GetMaxPercentage() == 1) // special case at max, handle it quickly - otherwise we'd give them 1 extra level
            {
                return PlayerLevel;
            }

            // get XP to next level - from current XP
            long xpNeeded = GetRequiredExperienceToReach(resultLevel, GameMath.Min(resultLevel + 1, PlayerLevel)) - MinifigExperience;
            long availableXP = GetTotalAvailableXP();
            while (xpNeeded > 0 && availableXP >= xpNeeded)
            {
                resultLevel += 1;
                availableXP -= xpNeeded;
                // Once resultLevel reaches PlayerLevel, xpNeeded becomes 0 and the loop ends, so
                // the result never goes past PlayerLevel; a missing table entry also ends it.
                xpNeeded = GetRequiredExperienceToReach(resultLevel, GameMath.Min(resultLevel + 1, PlayerLevel));
            }

            return resultLevel;
        }

        private void RefreshCurrencyCost()
        {
            // Called after every TargetLevel change so the button always shows the cost of the
            // current choice.
            SetLevelUpCost(TotalCurrencyUsed);
        }

        private long GetTotalAvailableXP()
        {
            // The XP stash is the inventory count of the item named "MinifigXP".
            return PlayerProfile.Instance.InventoryData.ItemCount("MinifigXP");
        }

        private void SetLevelUpCost(long currencyCost)
        {
            var softOwned = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
            var canAfford = softOwned >= currencyCost;
            // The cost text is markup: the currency icon image followed by the localised,
            // formatted cost; if world or localisation is missing, the number part comes out
            // empty.
            var iconImagePath = GameDatabase.Instance?.TryGetCurrencyItem("SoftCurrency")?.GetFullImagePathWithStroke();

            string text = $"<img style=\"vertical-align:top;\" src=\"{iconImagePath}\" width=\"45\", height=\"53\"> {GameApplication.Instance?.World?.GetLocalization()?.FormatNumber(currencyCost)}";

            LevelBtn.CostTF.Text = text;
        }
    }
}
