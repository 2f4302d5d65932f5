/*
 * Drives the shop's vertical list of category tabs. SetData supplies category-to-promo-flag pairs,
 * OnItemSet fills each button by index, and a tap or MoveToCategory switches the checked tab.
 * mSelectedStoreType and mActiveCategoryButton track the current tab: on a switch, the old
 * button's badges are recomputed, the new button's badges are hidden and its store is marked
 * visited. Which badge shows (count, promo or new) is decided in one place,
 * SetNotificationsForCategory. Orientation changes re-apply safe-area insets until the view leaves
 * the stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.Shop;
using UserInterface;

namespace Game.Components.UI.Menus.Shop
{
    using Utils;
    public class ShopCategoryController : ShopViewControllerBase
    {
        /// <summary>
        /// Kept as a list so list-item indices map directly to categories; each bool is that
        /// category's promo flag.
        /// </summary>
        private List<KeyValuePair<StoreType, bool>> mCategories = new List<KeyValuePair<StoreType, bool>>();

        public SwfShopMenuView Target => View as SwfShopMenuView;
        public event Action<StoreType> OnCategorySelected;

        private StoreType mSelectedStoreType;
        private CategoryItem mActiveCategoryButton;
        private StoreManagerComponent mStoreManager;
        public ShopCategoryController(SwfShopMenuView target)
        {
            View = target;
            
            // The negative spacing makes adjacent tab buttons overlap by 20 units.
            Target.List.Init(typeof(CategoryItem), new VerticalLayout() { VSpacing = -20.0f, }, true);
            Target.List.OnItemSet += OnItemSet;
            Target.List.OnItemTapped += OnItemTapped;
            Target.List.OnItemSelected += OnItemSelected;
            Target.List.OnItemDeselected += OnItemDeselected;
            Target.RemovedFromStage += OnRemovedFromStage;

            mStoreManager = StoreManagerComponent.Instance;

            LegoSWFComponent legoUIUtils = Ixtarex.Engine.GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
            // Unsubscribed in OnRemovedFromStage.
            legoUIUtils.OnOrientationChanged += UpdateOrientation;
        }

        private void OnRemovedFromStage(object sender, EventArgs e)
        {
            LegoSWFComponent legoUIUtils = Ixtarex.Engine.GameApplication.Instance.World?.GetGlobalComponent<LegoSWFComponent>();
            legoUIUtils.OnOrientationChanged -= UpdateOrientation;
        }

        public void MoveToCategory(StoreType type)
        {
            MoveToCategoryInternal(type);
        }

        private void MoveToCategoryInternal(StoreType type)
        {
            // Re-selecting the current type does nothing, so badges are not recomputed or
            // re-hidden.
            if (mSelectedStoreType == type) return;
            // Restores the old tab's badges for its own type before the selection changes.
            SetNotificationsForCategory(mActiveCategoryButton, mSelectedStoreType);

            mSelectedStoreType = type;
            mActiveCategoryButton?.CheckBox?.SetCheckState(false, false);

            // The index is the position of the entry with the requested key. A -1 result makes
            // DisplayList start at 0 and skips SetStoreVisited.
            var index = mCategories.IndexOf(mCategories.FirstOrDefault(kvp => kvp.Key == type));
            var newBtn = Target.List.GetItemAtDataIndex(index) as CategoryItem;
            // A null button means the item for that index isn't currently available, so the list
            // is displayed from that index and the lookup is retried.
            if (newBtn == null)
            {
                Target.List.DisplayList(index >= 0 ? index : 0);
                newBtn = Target.List.GetItemAtDataIndex(index) as CategoryItem;
            }
            if (newBtn != null)
            {
                newBtn.CheckBox.SetCheckState(true, false);
                mActiveCategoryButton = newBtn;
                mActiveCategoryButton.Notification.Visible = false;
                mActiveCategoryButton.NewItems.Visible = false;
                mActiveCategoryButton.Promo.Visible = false;
            }

            if (index >= 0)
                mStoreManager.SetStoreVisited(mCategories[index].Key);
        }

        private void OnItemTapped(MovieClip sender, int index)
        {
            CategoryItem item = sender as CategoryItem;
            // Tapping the active tab only toggles its checkbox and does not change the category.
            if (item == mActiveCategoryButton)
            {
                mActiveCategoryButton.CheckBox.Toggle();
            }
            else
            {
                GameSoundManager.Instance.PlaySound("play_menu_tab");
                // Subscribers are notified before the internal selection and badges change.
                OnCategorySelected?.Invoke(mCategories[index].Key);
                MoveToCategoryInternal(mCategories[index].Key);
                item.NewItems.Visible = false;
            }
        }

        public void SetData(Dictionary<StoreType, bool> categoryData)
        {
            // OnItemSet reads mCategories by index, so the list must be replaced before DataLength
            // changes.
            mCategories = FormatCategoryData(categoryData);
            Target.List.DataLength = mCategories.Count;
        }

        public override void Resize()
        {
            base.Resize();
            ResizeBacker();

            DisplayObject promoBar = FreemiumBarController.Instance.View as DisplayObject;
            // The background spans the scaled screen height below the promo bar, plus 50. For
            // example, height 1080 and bar 120 give 1010.
            Target.Bg.ResizeHeight(UIRootNode.Instance.ScaledBounds.Height - promoBar.Height + 50.0f);
            Target.Anchor(HorizontalAnchor.Left, -60.0f);
            Target.LegoAnchor(VerticalAnchor.Top, promoBar.Height, true);
        }

        List<KeyValuePair<StoreType, bool>> FormatCategoryData(Dictionary<StoreType, bool> input)
        {
            var output = new List<KeyValuePair<StoreType, bool>>();
            // Tab order follows the dictionary's enumeration order.
            foreach (var kvp in input)
                output.Add(kvp);

            return output;
        }

        private void OnItemSet(MovieClip sender, int index)
        {
            CategoryItem item = sender as CategoryItem;

            StoreType type = mCategories[index].Key;
            String typeLoc = mStoreManager.GetTitleByStoreType(type);
            item.Name = type.ToString();
            item.CheckBox.On.TF.SetText(typeLoc);
            item.CheckBox.Off.TF.SetText(typeLoc);
            item.CheckBox.Checked = type == mSelectedStoreType;
            SetNotificationsForCategory(item, mCategories[index].Key);
        }

        private void OnItemDeselected(MovieClip sender, int index)
        {
            SetNotificationsForCategory(sender as CategoryItem, mCategories[index].Key);
        }

        private void SetNotificationsForCategory(CategoryItem btn, StoreType type)
        {
            // Clears all three badges first, so at most one is shown after the checks below.
            if (btn == null) return;
            btn.Notification.Visible = false;
            btn.Promo.Visible = false;
            btn.NewItems.Visible = false;

            if (type == StoreType.Bundles)
            {
                TimeChecker bbFree = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("BlindBagRewards_Free");
                // A missing or stopped free blind-bag timer shows a "1" count on the Bundles tab.
                if (bbFree == null || !bbFree.IsRunning())
                {
                    btn.Notification.Visible = true;
                    btn.Notification.TF.SetText("1");
                }
            }

            // At player level 1 only the Bundles count can appear. Otherwise promo wins over new,
            // and new shows only for stores not yet visited.
            if (!btn.Notification.Visible && PlayerProfile.Instance.PlayerLevel > 1)
            {
                var typeData = mCategories.FirstOrDefault(kvp => kvp.Key == type);
                btn.Promo.Visible = typeData.Value;
                // Example: promo flag false and store unvisited shows the new badge; promo flag
                // true shows only the promo badge.
                btn.NewItems.Visible = !btn.Promo.Visible && !mStoreManager.GetStoreVisited(type);
            }
        }

        private void OnItemSelected(MovieClip sender, int index)
        {
            CategoryItem item = sender as CategoryItem;
            // A selected tab shows no badges; OnItemDeselected recomputes them.
            item.Promo.Visible = false;
            item.Notification.Visible = false;
            item.NewItems.Visible = false;
        }

        void UpdateOrientation(Ixtarex.Engine.MainLoop.Orientation previous, Ixtarex.Engine.MainLoop.Orientation current)
        {
            ResizeBacker();
        }

        void ResizeBacker()
        {
            LegoSafeAreaInsets insets = LayoutUtils.GetInsets();
            // The backer widens by the left safe-area inset and the list shifts right by the same
            // amount. For example, width 400 with inset 44 becomes 444.
            Target.Bg.ResizeWidth(Target.Bg.DefaultDimensions.Width + insets.Left);
            Target.List.List.X = Target.List.DefaultDimensions.X + insets.Left;
        }
    }
}
