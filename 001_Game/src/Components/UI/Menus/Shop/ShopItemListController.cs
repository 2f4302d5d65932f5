/*
 * Shows a scrolling vertical list of shop rows next to the shop menu view. SetData disposes the
 * previous items, builds one item controller per StoreItemData based on its category, packs the
 * controllers into rows and sets the list length. The list then calls OnItemSet for each row it
 * displays, which places the row in a container and refreshes its items. Resize sizes the list to
 * the screen height and places the pane in the space to the right of the anchor view.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.Shop;

namespace Game.Components.UI.Menus.Shop
{
    public class ShopItemListController : ShopViewControllerBase
    {
        public ItemPane Target { get { return View as ItemPane; } }

        /// <summary>
        /// The menu view whose right edge the pane is positioned against.
        /// </summary>
        private SwfShopMenuView mAnchorTarget;

        private List<ShopItemController> mItems = new List<ShopItemController>();

        private List<ShopItemRowController> mRows = new List<ShopItemRowController>();

        /// <summary>
        /// True when any item in the current data set is a promo; passed to every item's Setup on
        /// refresh.
        /// </summary>
        private bool mIsCategoryPromo = false;

        public ShopItemListController(SwfShopMenuView anchorTarget)
        {
            mAnchorTarget = anchorTarget;

            View = new ItemPane() { Name = "ItemPane" };

            UIRootNode.Instance.AddToLayer(Layer, Target);

            // Rows are hosted in MovieClip containers laid out vertically, with snapping turned
            // off.
            Target.List.Init(typeof(MovieClip), new VerticalLayout(), true);
            Target.List.OnItemSet += OnItemSet;
            Target.List.List.Snap = false;
        }

        /// <summary>
        /// Stops any scroll motion before disposing the items and the pane.
        /// </summary>
        public override void CleanUp()
        {
            Target.List.List.StopMoving();

            UIRootNode.Instance?.RemoveFromLayer(Layer, Target);
            DisposeItemTextures();

            Target.Dispose();
        }

        public override void Resize()
        {
            base.Resize();

            Rectangle uiBounds = UIRootNode.Instance.ScaledBounds;

            // The outer height is the UI height minus 100, and the inner height is a further 100
            // less.
            Target.List.OuterBounds = new Rectangle(Target.List.OuterBounds.X, Target.List.OuterBounds.Y, Target.List.OuterBounds.Width, uiBounds.Height - 100);
            Target.List.InnerBounds = new Rectangle(Target.List.OuterBounds.X, Target.List.OuterBounds.Y, Target.List.OuterBounds.Width, Target.List.OuterBounds.Height - 100);
            Target.List.RemoveMask();
            Target.List.SetGradientOpacity(0.5f);
            // h is 50 as a fraction of the list height: for a 500-high list it is 0.1, giving the
            // mask stops 0, 0, 0.9, 1.
            float h = 50.0f / Target.List.Height;
            Target.List.AddGradientMask(new float[] { 0, 0, 1 - h, 1 });

            // Centres the pane in the width to the right of the anchor. On a 1920-wide screen with
            // the anchor at X 100 and 600 wide, 1220 remains; a 1000-wide pane gets 110 padding
            // and an anchor value of 810.
            float remainingSpace = UIRootNode.Instance.ScaledBounds.Width - (mAnchorTarget.Width + mAnchorTarget.X);
            float hPadding = (remainingSpace - Target.Width) / 2;
            Target.Anchor(HorizontalAnchor.RIGHT, mAnchorTarget.X + mAnchorTarget.Width + hPadding);
            Target.Anchor(VerticalAnchor.BOTTOM, 100);
        }

        public void SetData(List<StoreItemData> dataList)
        {
            if (dataList == null)
                dataList = new List<StoreItemData>();

            // Computed over the whole list, not per category, so one promo item sets the flag for
            // every row.
            mIsCategoryPromo = 0 < dataList.Where((d) => d.IsPromo).Count();

            // Old rows and item clips are disposed before the new controllers are created.
            DisposeItemTextures();

            foreach (var data in dataList)
                mItems.Add(CreateStoreItemController(data));

            mRows = GenerateRows(mItems);
            // Only the row count is handed to the list; rows are attached as they are displayed,
            // in OnItemSet.
            Target.List.DataLength = mRows.Count;
        }

        /// <summary>
        /// Uses the list's Value as a row index and returns the data of every item sharing that
        /// row's category, across all rows. The result is empty when there are no rows or Value is
        /// negative.
        /// </summary>
        public List<StoreItemData> GetCurrentCategoryItems()
        {
            List<StoreItemData> data = new List<StoreItemData>();
            if (mRows.Count > 0 && Target.List.Value >= 0)
            {
                var category = mRows[Target.List.Value].Category;
                data.AddRange(mItems.Where((item) => item.Category == category).Select((c) => c.Data));
            }

            return data;
        }

        public void RefreshCurrent()
        {
            // Each displayed container holds its row as child 0, as placed by OnItemSet; only rows
            // currently displayed are refreshed.
            var rows = Target.List.GetDisplayedItems().Select((d) => (d as DisplayObjectContainer)?.GetChildAt(0)).OfType<ShopItemRowController>();
            rows.ForEach((c) => c.Refresh(mIsCategoryPromo));
        }

        public void RefreshCurrentTimers()
        {
            var rows = Target.List.GetDisplayedItems().Select((d) => (d as DisplayObjectContainer)?.GetChildAt(0)).OfType<ShopItemRowController>();
            rows.ForEach((c) => c.RefreshTimers());
        }

        private void DisposeItemTextures()
        {
            mRows.ForEach((r) => r.Clear());
            mItems.ForEach((c) => { c.Target?.Dispose(); });

            mRows.Clear();
            mItems.Clear();
        }

        /// <summary>
        /// Packs items greedily in order. Items go into the current row until TryAddItem refuses
        /// one, because of width or a category change, and that item then starts the next row.
        /// </summary>
        private List<ShopItemRowController> GenerateRows(List<ShopItemController> items)
        {
            List<ShopItemController> queue = new List<ShopItemController>(items);
            List<ShopItemRowController> rows = new List<ShopItemRowController>();


            while (queue.Count > 0)
            {
                ShopItemRowController row = new ShopItemRowController() { Name = "ItemRow" };
                bool add = true;
                while (add && queue.Count > 0)
                {
                    add = row.TryAddItem(queue[0]);
                    if (add)
                        queue.RemoveAt(0);
                }
                rows.Add(row);
            }

            return rows;
        }

        private ShopItemController CreateStoreItemController(StoreItemData data)
        {
            // Header entries become dividers whatever their category; unlisted categories fall
            // back to FourUpController.
            if (data.IsHeader)
                return new DividerController(data);

            switch (data.Category)
            {
                case StoreType.Bundles:
                    return DeriveBundleController(data);
                case StoreType.Gacha:
                case StoreType.Tutorial:
                    return new GachaItemController(data);
                case StoreType.Resources:
                    return new ResourcePackController(data);
                case StoreType.General:
                case StoreType.Guild:
                case StoreType.Arena:
                case StoreType.Mashup:
                    return new FourUpController(data);
                case StoreType.Gems:
                    return new IAPController(data);
                default:
                    break;
            }
            return new FourUpController(data);
        }

        private ShopItemController DeriveBundleController(StoreItemData data)
        {
            // Takes the first sub-category containing "tile" and uses the text after its last
            // underscore, so "tile_2x2up" picks TwoByTwoUpController. No match gives
            // FourUpController.
            switch (data.SubCategories.Where((s) => s.Contains("tile"))?.FirstOrDefault()?.Split('_')?.Last() ?? string.Empty)
            {
                case "1up":
                    return new OneUpController(data);
                case "2x2up":
                    return new TwoByTwoUpController(data);
                case "2up":
                    return new TwoUpController(data);
                default:
                    return new FourUpController(data);
            }
        }

        private void OnItemSet(MovieClip sender, int index)
        {
            // Containers are reused for different indices, so the previous row is removed before
            // this index's row is attached and refreshed.
            sender.RemoveAllChildren();
            sender.Name = string.Format("RowContainer{0}", index);
            sender.AddChild(mRows[index]);
            mRows[index].Refresh(mIsCategoryPromo);
        }
    }
}
