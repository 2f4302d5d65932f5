/*
 * An IAP entry placed in the Bundles category and titled with the IAP item's own name instead of
 * the database title.
 */
using Ixtarex.Engine;

namespace Game.Components.UI.Menus.Shop
{
    public class BundleItemData : IAPItemData
    {
        public BundleItemData(string slot, lannelia.IAPSystem.Item itemData) : base(slot, itemData)
        {
            Category = StoreType.Bundles;
            Title = itemData.name;
        }
    }
}
