/*
 * Shows a compact summary of a gacha box: title, how many rewards it gives, one tile per reward
 * category with its amount range, a cost or free button, and a button that leads to more detail.
 * Either constructor reads the box's reward categories and reward count from the game database.
 * OnSetupView wires the buttons and calls SetData, which fills the text and then SetCategories to
 * lay out the tiles. Button taps pop the popup and then raise OnConfirm or OnInfo; OnDestroyed
 * fires when the view is popped.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Newtonsoft.Json.Linq;
using SwfInterface.GachaOddsPopup;
using SwfInterface;
using System;
using UserInterface;
using Game.Utils;
using System.Collections.Generic;
using Game.Components.UI.Menus.Shop;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfGachaOddsPopupView))]
    public class GachaOddsPopupController : PopupController
    {
        public SwfInterface.GachaOddsPopup.ConfirmButton Button { get => mView?.Btn; }
        public CloseButton CloseButton { get => mView.CloseBtn; }
        public SeeMoreButton SeeMoreButton { get => mView.SeeMoreBtn; }
        private SwfTextfield Title { get => mView?.TitleTF; }
        private SwfTextfield Description { get => mView?.DescriptionTF; }

        public event Action OnConfirm;
        public event Action OnInfo;
        public event Action OnDestroyed;

        private SwfGachaOddsPopupView mView;
        private Dictionary<InventoryItemType, GachaRewardCategory> mRewardSections;
        readonly private int mCost;
        readonly private string mTitle = Localization.GACHA.BLINDBAG_ODDS_TITLE;
        readonly private string mStoreId;
        readonly private int mNumRewardsGiven;

        public GachaOddsPopupController(int cost, string storeId, string title = "")
        {
            mCost = cost;
            mStoreId = storeId;
            // An empty or null title falls back to the default odds title.
            mTitle = string.IsNullOrEmpty(title) ? Localization.GACHA.BLINDBAG_ODDS_TITLE : title;

            GachaBox gachaBox;
            GameDatabase.Instance.GachaBoxes.TryGetValue(mStoreId, out gachaBox);

            // Null when no box matches the store id; SetCategories then leaves the tiles
            // untouched.
            mRewardSections = gachaBox?.GetAllPossibleRewardCategories();
            mNumRewardsGiven = gachaBox?.NumRewardsGiven ?? 0;
        }

        public GachaOddsPopupController(StoreItemData data)
        {
            mCost = (int)data.Cost;
            mStoreId = data.StoreId;
            mTitle = (string)data.Title;

            GachaBox gachaBox;
            GameDatabase.Instance.GachaBoxes.TryGetValue(mStoreId, out gachaBox);

            mRewardSections = gachaBox?.GetAllPossibleRewardCategories();
            mNumRewardsGiven = gachaBox?.NumRewardsGiven ?? 0;
        }

        bool IsPurchaseable()
        {
            if (string.IsNullOrEmpty(mStoreId))
                return false;

            TimeChecker timer = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(mStoreId);
            // A missing time checker counts as purchasable; only a running one disables the
            // button.
            return timer?.IsRunning() != true;
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfGachaOddsPopupView;
            LayoutUtils.LegoAnchor(mView, HorizontalAnchor.RIGHT);
            LayoutUtils.LegoAnchor(mView, VerticalAnchor.BOTTOM);

            mView.Pop += OnViewPopped;

            Button.Disabled = !IsPurchaseable();
            Button.ButtonTap += OnButtonTap;
            SeeMoreButton.ButtonTap += OnInfoButtonTap;
            CloseButton.ButtonTap += OnCloseButtonTap;
            Title.VAlign = TextFormatVAlign.MIDDLE;
            Description.VAlign = TextFormatVAlign.MIDDLE;

            SetData();
        }

        void SetData()
        {
            bool bIsPlural = mNumRewardsGiven == 1;

            Title?.SetText(mTitle);
            Description?.SetText(bIsPlural ? Localization.GACHA.BLINDBAG_SINGLE_REWARD : Localization.GACHA.BLINDBAG_MULTIPLE_REWARDS, mNumRewardsGiven);

            string cost;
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

            // Both separator labels hold the localized "or" only when exactly one reward is given,
            // and are empty otherwise.
            mView.Or0TF.SetText(bIsPlural ? Localization.ENTRY.OR : string.Empty);
            mView.Or1TF.SetText(bIsPlural ? Localization.ENTRY.OR : string.Empty);
            Button?.TF.SetText(cost);
            SeeMoreButton?.TF.SetText(Localization.ENTRY.BUTTON_SEE_MORE_DETAILS);

            SetCategories();
        }

        void SetCategories()
        {
            if (mRewardSections == null)
                return;

            // Counts only tiles actually filled, so the shown categories take consecutive children
            // Item0, Item1 and so on, in dictionary order.
            int itemCount = 0;
            foreach (KeyValuePair<InventoryItemType, GachaRewardCategory> pair in mRewardSections)
            {
                InventoryItemType categoryType = pair.Key;
                string iconLabel = string.Empty;
                string nameStr = string.Empty;

                int min = pair.Value.MinAmount;
                int max = pair.Value.MaxAmount;

                switch (categoryType)
                {
                    case InventoryItemType.Currency:
                        iconLabel = "SoftCurrency";
                        nameStr = Localization.GACHA.CATEGORY_COINS;
                        break;

                    case InventoryItemType.Gear:
                        iconLabel = "Gear";
                        nameStr = Localization.GACHA.CATEGORY_GEAR;
                        break;

                    case InventoryItemType.MinifigShard:
                        // A SetShard entry is never drawn on its own, because it falls through to
                        // the default case. When MinifigShard is present, its range is widened to
                        // cover both. For example, 2–5 and 3–10 give 2–10 under the combined icon.
                        bool bContainsSetShards = mRewardSections.ContainsKey(InventoryItemType.SetShard);
                        if (bContainsSetShards)
                        {
                            //Quirk, we're expected to show the SetShard reward type or a MinifigShard type, but never both, since the reward is a combination of the two
                            GachaRewardCategory sr = mRewardSections[InventoryItemType.SetShard];
                            min = Math.Min(min, sr.MinAmount);
                            max = Math.Max(max, sr.MaxAmount);
                            iconLabel = "AllShards";
                            nameStr = Localization.GACHA.CATEGORY_TILES;
                            break;
                        }
                        else
                        {
                            //Normal labels for categories
                            iconLabel = "MinifigShards";
                            nameStr = Localization.GACHA.CATEGORY_MINIFIG_TILES;
                        }
                        break;
                    default:
                        // Category types without a mapping are skipped and do not use up a tile
                        // slot.
                        continue;
                }

                if (!string.IsNullOrEmpty(iconLabel))
                {
                    ItemCategory itemCategory = mView.Items.GetChildByName($"Item{itemCount}") as ItemCategory;
                    if (itemCategory != null)
                    {
                        itemCategory.Icon.GotoAndStop(iconLabel);
                        itemCategory.Amount.TF.AntiSpillType = AntiSpillType.ANTISPILL_TYPE_RESIZE;
                        itemCategory.TitleTF.SetText(nameStr);

                        // A single value is shown when the range is degenerate. For example, min 5
                        // and max 20 show "5-20", while 5 and 5 show "5".
                        if (max > min)
                        {
                            itemCategory.Amount.TF.SetText($"{min}-{max}"); 
                        }
                        else
                        {
                            itemCategory.Amount.TF.SetText(min);
                        }

                        // The amount backer is at least 80 wide, or the text width plus 14 when
                        // that is larger. For example, text 50 wide gives 80, and text 90 wide
                        // gives 104. The text and then the amount group are centered in their
                        // backers.
                        itemCategory.Amount.Backer.ResizeWidth(Math.Max(80f, itemCategory.Amount.TF.TextWidth + 14f));
                        itemCategory.Amount.TF.X = itemCategory.Amount.Backer.Width / 2 - itemCategory.Amount.TF.Width / 2;
                        itemCategory.Amount.X = itemCategory.Backer.Width / 2 - itemCategory.Amount.Width / 2;

                        itemCount++;
                    }
                }
            }

            // Checks the dictionary's count, not the tiles filled. With one category, the other
            // two tiles and both separators are hidden, and Item0 is moved to Item1's position.
            if (mRewardSections.Count == 1)
            {
                mView.Items.Item1.Alpha = 0;
                mView.Items.Item2.Alpha = 0;
                mView.Or0TF.Alpha = 0;
                mView.Or1TF.Alpha = 0;
                mView.Items.Item0.X = mView.Items.Item1.X;
            }
        }

        void OnButtonTap(object sender, EventArgs e)
        {
            PopIfTopmost();
            OnConfirm?.Invoke();
        }

        void OnInfoButtonTap(object sender, EventArgs e)
        {
            // Pops before raising OnInfo, so the owner can open the detailed odds popup after this
            // one is gone.
            PopIfTopmost();
            OnInfo?.Invoke();
        }

        void OnCloseButtonTap(object sender, EventArgs e)
        {
            PopIfTopmost();
        }

        void OnViewPopped(object sender, EventArgs e)
        {
            // Unsubscribes so the popped view does not keep calling into this controller, then
            // tells the owner.
            mView.Pop -= OnViewPopped;
            OnDestroyed?.Invoke();
        }
    }
}
