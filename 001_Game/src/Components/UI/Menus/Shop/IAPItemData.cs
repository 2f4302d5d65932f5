using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtarex.Engine;

namespace Game.Components.UI.Menus.Shop
{
    public class IAPItemData : StoreItemData
    {
        public string Locale { get; private set; }

        /// <summary>
        /// Only the first billing method supplies prices.
        /// </summary>
        public IAPItemData(string slot, lannelia.IAPSystem.Item itemData) : base(StoreType.Gems)
        {
            StoreIAPItem item = GameDatabase.Instance.TryGetIAPItem(itemData._id);
            IsHeader = false;
            StoreId = itemData.entry_id;
            Cost = (float)itemData.billing_methods[0].price;
            OldCost = (float)itemData.billing_methods[0].replaced_price;
            CostAlt = UndoEncodingMistake(itemData.billing_methods[0].display_price);
            OldCostAlt = UndoEncodingMistake(itemData.billing_methods[0].replaced_display_price);
            Currency = StoreCurrency.Cash;
            Description = item?.LocDescription;
            ImageURI = item != null ? item.GetFullImagePath() : null;
            Title = item?.LocSingular;
            Slot = slot;
            SubCategories = new List<string>(itemData.category);
            Remaining = itemData.remaining;
            Locale = itemData.locale;

            // An old quantity equal to the current one is stored as 0, meaning no quantity change.
            mItemQuantities.Add(new StoreItemQuantity(itemData.item, itemData.quantity, itemData.quantity == itemData.replaced_quantity ? 0 : itemData.replaced_quantity));

            // if replaced price is less than or equal to regular price...
            //     overridden prices are only a thing with promos
            if (OldCost <= Cost)
                OldCost = 0.0f;

            // Profile Data might not be available yet, is set late in PPC
            ProfileFields profileData = PlayerProfile.Instance?.ProfileFieldsData;
            // Age-restricted or not yet loaded profiles keep IsPromo false; otherwise any price or
            // quantity difference counts, e.g. OldCost 0 and OldQuantity 0 gives no promo.
            if (profileData != null && !profileData.IsPlayerAgeRestricted())
                IsPromo = mItemQuantities.Any(i => (OldCost + i.OldQuantity) > 0);
        }


        // Seems Oizys has a bug where it treats its json as utf8 but then sets it as default
        // The string itself is fine, but they're treated as separate characters
        // so we can retrieve the original strings bytes and apply.
        public string UndoEncodingMistake(string mangledString)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(mangledString))
            {
                return mangledString;
            }

            //Treats each 'character' as its own byte, like the code that put it there
            byte[] underlyingBytes = System.Text.Encoding.Default.GetBytes(mangledString);

            //Uses the bytes to form the actual string
            return System.Text.Encoding.UTF8.GetString(underlyingBytes);
        }
    }
}
