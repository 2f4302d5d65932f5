/*
 * Shows a scrollable breakdown of a gacha box's possible rewards and their drop chances, with a
 * purchase or free button. The constructor reads the box from the game database and builds the
 * reward categories. OnSetupView then creates one category controller per category, sizes the
 * virtual list from their row counts, and sets the titles. The list asks OnGachaItemData to fill
 * each visible row. The category controllers call back through OnOpenBubble and OnCloseBubble when
 * a reward is tapped. bIsAnimatingToOpenBubble is shared between those callbacks and the scroll
 * handlers, so a programmatic scroll does not clear the selection it is scrolling to.
 */
using Ixtarex.Engine.UI;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.GachaOddsInfoPopup;
using System;
using System.Collections.Generic;
using System.Linq;
using SwfInterface;
using UserInterface;
using Game.Utils;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfGachaOddsInfoPopupView))]
    public class GachaOddsInfoPopupController : PopupController
    {
        public SwfInterface.GachaOddsInfoPopup.ConfirmButton Button { get => mView?.Btn; }
        public CloseButton CloseButton { get => mView.CloseBtn; }
        private SwfTextfield Title { get => mView?.TitleTF; }

        public const string kRewardsFrameLabel = "Rewards";
        public const string kRewardsBubbleFrameLabel = "RewardsChance";
        public const string kHeaderFrameLabel = "Header";
        public const string kInfoFrameLabel = "Info";

        /// <summary>
        /// Tag shared by every scroll-bar fade tween, so a new scroll or idle event can kill the
        /// previous fade before starting its own.
        /// </summary>
        private const int kGachaScrollTweenTag = 64044;

        public event Action OnConfirm;
        public event Action OnDestroyed;

        private SwfGachaOddsInfoPopupView mView;
        private int mCost;
        private string mStoreId;
        private List<GachaRewardCategory> mRewardSections;
        private int mNumRewardsGiven;
        private List<GachaOddsInfoCategoryController> Controllers { get; } = new List<GachaOddsInfoCategoryController>();

        public GachaOddsInfoPopupController(int cost, string storeId)
        {
            mCost = cost;
            mStoreId = storeId;

            // Runs before any view exists, so mRewardSections is ready when OnSetupView builds the
            // category controllers from it.
            SetGachaBoxData();
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfGachaOddsInfoPopupView;
            LayoutUtils.LegoAnchor(mView, HorizontalAnchor.RIGHT);
            LayoutUtils.LegoAnchor(mView, VerticalAnchor.BOTTOM);

            mView.Pop += OnViewPopped;

            // The button stays disabled when there is no store id or when the store's time checker
            // is still running.
            Button.Disabled = !IsPurchaseable();
            Button.ButtonTap += OnButtonTap;
            CloseButton.ButtonTap += OnCloseButtonTap;
            Title.VAlign = TextFormatVAlign.MIDDLE;
            mView.ListScrollBar.Y = mView.GachaList.Y;

            // Order matters: InitGachaList sums the controllers' TotalRowCount to set DataLength,
            // so the controllers must exist first.
            InitCategoryControllers();
            InitGachaList();
            SetTitles();
        }

        /// <summary>
        /// Returns false with no store id. Otherwise returns true unless a time checker exists for
        /// the store and reports running; a missing checker counts as purchasable.
        /// </summary>
        bool IsPurchaseable()
        {
            if (string.IsNullOrEmpty(mStoreId))
                return false;

            TimeChecker timer = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(mStoreId);
			return timer?.IsRunning() != true;
        }

        /// <summary>
        /// Set while OnOpenBubble scrolls the list to a selected row and cleared in
        /// OnGachaListIdle; while set, OnGachaItemChanged leaves selections alone.
        /// </summary>
        bool bIsAnimatingToOpenBubble = false;
        void InitCategoryControllers()
        {
			// Global row 0 is the info row, so categories start at row 1, and each category's
			// start is the previous start plus its row count. For example, categories of 3 and 4
			// rows start at rows 1 and 4.
			int offset = 1;
			for (int i = 0; i < mRewardSections.Count; ++i)
            {
                var controller = new GachaOddsInfoCategoryController(i, offset, mRewardSections[i])
                {
                    OnOpenBubble = OnOpenBubble,
                    OnCloseBubble = OnCloseBubble
                };
                Controllers.Add(controller);
                offset += controller.TotalRowCount;
            }
        }

        void InitGachaList()
        {
            mView.GachaList.OnItemSet += OnGachaItemData;
            mView.GachaList.OnIndexChanged += OnGachaItemChanged;
            mView.GachaList.OnIdle += OnGachaListIdle;
            mView.GachaList.OnScroll += OnGachaListScroll;

            var listLayout = new VerticalLayout
            {
                VSpacing = -40
            };

            mView.GachaList.Init(typeof(GachaItem), listLayout);

            // One extra row for the info row at index 0. With categories of 3 and 4 rows,
            // DataLength is 8.
            int numItems = 1;
            foreach (var controller in Controllers)
            {
                numItems += controller.TotalRowCount;
            }

            mView.GachaList.DataLength = numItems;
        }

        void InitDropChanceList(DropRateBubble bubble, GachaOddsInfoCategoryController categoryCtrl)
        {
            DropChanceList dropChanceList = bubble.List;
            dropChanceList.OnItemSet += (MovieClip mc, int index) => OnDropChanceItemData(mc, categoryCtrl, index);

            var categoryRewardChances = categoryCtrl.GetSelectedRewardDropChance();
            int dataLength = categoryRewardChances.Count;

            var listLayout = new HorizontalLayout();
            float minWidth = bubble.TitleTF.Width;
            // The list is 94 per item, capped at 884, but never narrower than the bubble title.
            // For example, 3 chances give 282, or the title width if that is wider.
            dropChanceList.Width = Math.Max(Math.Min(884, dataLength * 94), minWidth);
            dropChanceList.Init(typeof(DropChanceItem), listLayout);
            dropChanceList.HAlignmentType = ListItemHAlignment.Center;

            // The backer is sized after the list width is settled, with 10 extra, so the bubble
            // frame wraps the list.
            bubble.Backer.ResizeWidth(dropChanceList.Width + 10);
            dropChanceList.DataLength = dataLength;
        }

        void SetGachaBoxData()
        {
            GachaBox gachaBox;
            GameDatabase.Instance.GachaBoxes.TryGetValue(mStoreId, out gachaBox);

            // Gear and Currency each keep their own section. MinifigShard and SetShard are merged
            // into one section typed MinifigShard. The first shard entry seen creates it, and any
            // later one is combined into it, so at most one shard section exists.
            mRewardSections = new List<GachaRewardCategory>();
            var possibleRewards = gachaBox?.GetAllPossibleRewardCategories();
            if (possibleRewards != null)
            {
                foreach (KeyValuePair<InventoryItemType, GachaRewardCategory> pair in possibleRewards)
                {
                    var rewardType = pair.Value.RewardType;
                    switch (rewardType) 
                    {
                        case InventoryItemType.Gear:
                        case InventoryItemType.Currency:
                            mRewardSections.Add(pair.Value);
                            break;
                        case InventoryItemType.MinifigShard:
                        case InventoryItemType.SetShard:
                            GachaRewardCategory category = mRewardSections.Find(r => r.RewardType == InventoryItemType.MinifigShard);
                            if (category != null)
                            {
                                category.Combine(pair.Value);
                            }
                            else 
                            {
                                GachaRewardCategory mixedShardCategory = new GachaRewardCategory(InventoryItemType.MinifigShard, pair.Value);
                                mRewardSections.Add(mixedShardCategory);
                            }
                        break;
                    }
                }
            }

            // Defaults to 0 when no box matches the store id; the info row then shows 0.
            mNumRewardsGiven = gachaBox?.NumRewardsGiven ?? 0;
        }

        void SetTitles()
        {
            Title?.SetText("{0}  <font size='18' color='#C8C8E1' face='Montserrat-Regular'>{1}</font>", Localization.GACHA.BLINDBAG_ODDS_TITLE, Localization.GACHA.BLINDBAG_ODDS_SUBTITLE); 

            string cost;
            // A store id with an interval refresh time is shown as free. Otherwise the label is an
            // inline hard-currency image followed by the localized cost.
            if (GameDatabase.Instance.IntervalRefreshTimes.ContainsKey(mStoreId))
            {
                cost = Localization.GACHA.BUTTON_FREE;
            }
            else
            {
                string imagePath = GameDatabase.Instance?.TryGetCurrencyItem("HardCurrency")?.GetFullImagePathWithStroke();
                string formattedCost = GameApplication.Instance?.World?.GetLocalization()?.FormatNumber(mCost);
                cost = $"<img style=\"vertical-align:top;\" src=\"{imagePath}\" width=\"45\", height=\"53\"> {formattedCost}";
            }
            Button?.TF.SetText(cost);
        }

        void SetHeaderText(SubtitleBacker headerMC, InventoryItemType categoryType)
        {
            string text = string.Empty;
            switch (categoryType)
            {
                case InventoryItemType.MinifigShard:
                    text = Localization.GACHA.CATEGORY_DETAIL_TILES;
                    break;
                case InventoryItemType.Gear:
                    text = Localization.GACHA.CATEGORY_DETAIL_GEAR;
                    break;
                case InventoryItemType.Currency:
                    text = Localization.GACHA.CATEGORY_DETAIL_COINS;
                    break;
            }
            headerMC.TF.SetText(text);
        }

        #region ListView Callbacks
        /// <summary>
        /// Clears the first category selection whose reward row lies outside the visible range
        /// newIndex to newIndex plus displayed rows minus one. This closes a bubble that has
        /// scrolled out of view. It is skipped while the list is animating to open a bubble.
        /// </summary>
        void OnGachaItemChanged(int oldIndex, int newIndex)
        {
            if (!bIsAnimatingToOpenBubble)
            {
                int numDisplayedRows = mView.GachaList.GetDisplayedItems().Count();
                GachaOddsInfoCategoryController controller = Controllers.Find(c => c.SelectedRewardIndex >= 0 && !c.GetIsGlobalSelectedRewardIndexWithinThreshold(newIndex, newIndex + numDisplayedRows - 1));
                if (controller != null)
                {
                    controller.ClearSelectedReward();
                }
            }
        }

        void OnGachaListIdle()
        {
            // The scroll that OnOpenBubble started has finished, so selections may be cleared on
            // later scrolls again.
            bIsAnimatingToOpenBubble = false;

            TweenMax.KillAllByTag(kGachaScrollTweenTag);
            // Fades the scroll bar out after a delay, tagged so the next scroll can cancel it and
            // show the bar again.
            TweenLite.To(mView.ListScrollBar, 500, new TweenLiteArgs() { Alpha = 0, Delay = 500 }, kGachaScrollTweenTag);
        }

        void OnGachaListScroll(CSScrollEventArgs e)
        {
            TweenMax.KillAllByTag(kGachaScrollTweenTag);
            mView.ListScrollBar.Alpha = 1;
            UpdateScrollBarPosition(mView.ListScrollBar, e.Percent);
        }
        
        private void UpdateScrollBarPosition(GachaScrollBar target, float percentage)
        {
            // Maps scroll percent to the bar's free travel inside the list. For example, list Y
            // 100, height 600, bar height 100 and percent 0.5 give 100 + 500 × 0.5 = 350.
            target.Y = mView.GachaList.Y + (mView.GachaList.Height - target.Height) * percentage;
        }

        void OnGachaItemData(MovieClip item, int index)
        {
            GachaItem gachaItem = item as GachaItem;

            //Handle Index 0
            if (index == 0)
            {
                gachaItem.GotoAndStop(kInfoFrameLabel);
                gachaItem.DescriptionTF.VAlign = TextFormatVAlign.MIDDLE;

                bool bIsPlural = mNumRewardsGiven == 1;
                gachaItem.DescriptionTF.SetText(bIsPlural ? Localization.GACHA.BLINDBAG_SINGLE_REWARD : Localization.GACHA.BLINDBAG_MULTIPLE_REWARDS, mNumRewardsGiven);
            }
            else
            {
                // Rows that belong to no category are left as recycled, unchanged.
                var controller = Controllers.Find(c => c.GetIsRowInThisCategory(index));
                if (controller == null)
                    return;

                //Handle header
                if (index == controller.RowStartIndex)
                {
                    gachaItem.GotoAndStop(kHeaderFrameLabel);
                    SetHeaderText(gachaItem.Header, mRewardSections[controller.CategoryIndex].RewardType);
                }
                //Handle Reward Rows
                else
                {
                    // Reward rows are counted from 0 after the category's header row. For example,
                    // a category starting at row 4 maps global row 6 to inner row 1.
                    int innerRowIndex = index - controller.RowStartIndex - 1;
                    bool bIsShowingBubble = controller.GetIsShowingBubble(innerRowIndex);
                    gachaItem.GotoAndStop(bIsShowingBubble ? kRewardsBubbleFrameLabel : kRewardsFrameLabel);

                    // Data is set after GotoAndStop, because the bubble frame and the plain frame
                    // are different layouts of the row.
                    controller.SetData(gachaItem.Rewards, innerRowIndex);
                    // The bubble is given the category index, which it uses to pick the controller
                    // from Controllers.
                    if (bIsShowingBubble) 
                        SetupBubble(gachaItem, controller.CategoryIndex);
                }
            }
        }

        void OnDropChanceItemData(MovieClip item, GachaOddsInfoCategoryController categoryCtrl, int index)
        {
            DropChanceItem dropChanceItem = item as DropChanceItem;
            var dropChance = categoryCtrl.GetSelectedRewardDropChance().ElementAtOrDefault(index);

            // The chance is a fraction turned into a percent, rounded to 4 decimals, then passed
            // to the engine's significant-figure rounding with 4 before display. For example, 0.25
            // shows as 25%.
            float formattedPercent = (float)Math.Round(dropChance.Value * 100.0f, 4);
            dropChanceItem.AmountTF.SetText(dropChance.Key);
            dropChanceItem.PercentTF.SetText(string.Format("{0}%", Ixtarex.Engine.GameMath.RoundToSignificant(formattedPercent, 4)));
        }

        void SetupBubble(GachaItem rowClip, int rewardRowIndex)
        {
            // The index is bounds-checked against Controllers, and a row without a bubble clip is
            // ignored.
            if (rowClip?.Bubble != null && rewardRowIndex >= 0 && rewardRowIndex < Controllers.Count)
            {
                rowClip.Bubble.TitleTF.SetText(Localization.GACHA.BLINDBAG_ODDS_DROP_CHANCE);

                GachaOddsInfoCategoryController ctrl = Controllers[rewardRowIndex];
                InitDropChanceList(rowClip.Bubble, ctrl);

                DropRateBubble bubble = rowClip.Bubble;

                float rewardCenterX = ctrl.GetSelectedRewardCenterX();
                float unclampedBubbleX = ctrl.GetSelectedRewardCenterX() - bubble.Backer.Width / 2;
                // The bubble is centered on the selected reward, then clamped so its backer stays
                // inside the row. For example, a reward center of 50 and a backer width of 300
                // give -100, which clamps up to Bounds.X.
                bubble.X = Ixtarex.Engine.GameMath.Clamp(unclampedBubbleX, rowClip.Bounds.X,  rowClip.Bounds.X + (rowClip.Bounds.Width - bubble.Backer.Width));

                // The arrow is placed relative to the clamped bubble, so it still points at the
                // reward when the bubble was pushed aside.
                bubble.Arrow.X = rewardCenterX - bubble.X - bubble.Arrow.Width/2;
            }

        }
        #endregion

        #region BubbleHandling
        void OnCloseBubble(int globalRowIndex)
        {
            GachaItem rewardMC = mView.GachaList.GetItemAtDataIndex(globalRowIndex) as GachaItem;
            if (rewardMC != null && rewardMC is GachaItem)
            {
                rewardMC.GotoAndStop(kRewardsFrameLabel);
                // The frame change alters the row's height, so the list must re-measure the item.
                mView.GachaList.List.UpdateItemSize(rewardMC);
            }
        }

        void OnOpenBubble(int rewardIndex, int globalRowIndex)
        {
            // Scrolls so the row before the selected one is at the top, and sets the flag so
            // OnGachaItemChanged does not clear this selection mid-scroll.
            if (mView.GachaList.Value != globalRowIndex)
            {
                bIsAnimatingToOpenBubble = true;
                mView.GachaList.Value = globalRowIndex - 1; 
            }

            // A negative rewardIndex means no reward is selected, so the row returns to its plain
            // frame.
            bool bIsShowingBubble = rewardIndex >= 0;
            // The row may be scrolled off and not instantiated; then nothing is drawn now, and
            // OnGachaItemData draws the bubble when the row appears.
            GachaItem rewardMC = mView.GachaList.GetItemAtDataIndex(globalRowIndex) as GachaItem;
            if (rewardMC != null)
            {
                rewardMC.GotoAndStop(bIsShowingBubble ? kRewardsBubbleFrameLabel : kRewardsFrameLabel);
                mView.GachaList.List.UpdateItemSize(rewardMC);

                if (bIsShowingBubble)
                {
                    int rewardCategoryIndex = Controllers.Find(c => c.GetIsRowInThisCategory(globalRowIndex)).CategoryIndex;
                    SetupBubble(rewardMC, rewardCategoryIndex);
                }
            }
        }
        #endregion

        #region DataBinding

        void OnButtonTap(object sender, EventArgs e)
        {
            // The popup is popped before subscribers are told, so a handler that opens another
            // popup does so after this one is gone.
            PopIfTopmost();
            OnConfirm?.Invoke();
        }

        void OnCloseButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_close");
            PopIfTopmost();
        }

        void OnViewPopped(object sender, EventArgs e)
        {
            // Unsubscribes first so the handler runs once, then notifies owners that the popup has
            // closed.
            mView.Pop -= OnViewPopped;
            OnDestroyed?.Invoke();
        }
        #endregion
    }
}
