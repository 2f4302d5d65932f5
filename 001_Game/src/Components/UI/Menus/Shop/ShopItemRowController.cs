/*
 * Lays shop items side by side in one row of fixed width and reports when the next item no longer
 * fits. Items are placed left to right in front of an invisible backer that grows to the height of
 * the tallest item. A row only accepts items in the same category as its first item.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;

namespace Game.Components.UI.Menus.Shop
{
    public class ShopItemRowController : MovieClip
    {
        public const float kMaxWidth = 1010;
        /// <summary>
        /// Negative, so neighbouring items overlap by 15: items 265 wide each use 250, and four fit
        /// in 1010 while a fifth does not.
        /// </summary>
        public const float kItemPadding = -15;

        public StoreType Category { get; private set; }

        public int NumItems { get { return mItems.Count; } }

        public float RemainingWidth { get; private set; } = kMaxWidth;

        private List<ShopItemController> mItems = new List<ShopItemController>();

        private Sprite mBacker;

        public ShopItemRowController()
        {
            Clear();
        }

        public void Refresh(bool isPromo)
        {
            mItems.ForEach((ShopItemController item) => item.Setup(isPromo));
        }

        public void RefreshTimers()
        {
            mItems.ForEach((ShopItemController item) => item.UpdateTimer());
        }

        public void Clear()
        {
            RemoveAllChildren();
            RemainingWidth = kMaxWidth;
            mItems.Clear();
        }

        public bool TryAddItem(ShopItemController item)
        {
            if (mBacker == null)
            {
                GenerateBacker();
            }

            if (NumItems == 0)
                Category = item.Category;

            if (Category != item.Category)
                return false;

            // Setup runs before measuring so the width reflects the frame chosen for the item; an
            // item that is then rejected has still been set up.
            item.Setup(false);

            float requiredWidth = item.Target.Width + kItemPadding;

            if (requiredWidth > RemainingWidth)
                return false;

            AddChild(item.Target);
            item.Target.Name = "Item_" + item.StoreId;
            // X is the width already used, so items pack from the left.
            item.Target.X = kMaxWidth - RemainingWidth;

            mItems.Add(item);

            RemainingWidth -= requiredWidth;
            mBacker.Height = GameMath.Max(mBacker.Height, item.Target.Height);

            return true;
        }

        private void GenerateBacker()
        {
            RemoveChild(mBacker);

            mBacker = new Sprite();
            // Fully transparent, the full row width and 1 high; TryAddItem raises its height, and
            // it sits at index 0 behind the items.
            mBacker.Graphics.BeginFill(new Ixtarex.Engine.Color32(Ixtarex.Engine.Color32.White, 0));
            mBacker.Graphics.DrawRect(0, 0, kMaxWidth, 1);
            mBacker.Graphics.EndFill();

            AddChildAt(mBacker, 0);
        }
    }
}
