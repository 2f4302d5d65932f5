/*
 * Holds one shop list entry, either a header row or a purchasable item. The header constructors
 * set IsHeader and take their title from the store manager. The item constructor copies price,
 * currency and categories from a StoreOfflineItem and takes its text and image from a pack record
 * when GameDatabase has one, otherwise from per-item lookups. Each bundle content becomes one
 * StoreItemQuantity, and a plain item becomes a single one. Subclasses fill the protected setters
 * with their own sources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game.Components.UI.Menus.Shop
{
    public class StoreItemData
    {
        public StoreOfflineItem StoreItem { get; private set; }
        public Action<StoreItemData> Callback { get; set; }
        public Action<StoreItemData> ShowInfo { get; set; }
        public StoreType Category { get; protected set; }
        public float Cost { get; protected set; }
        public float OldCost { get; protected set; }
        public string CostAlt { get; protected set; } = null;
        public string OldCostAlt { get; protected set; } = null;
        public StoreCurrency Currency { get; protected set; } = StoreCurrency.None;
        public LocId Title { get; protected set; }
        public LocId Description { get; protected set; }
        public string ImageURI { get; protected set; }
        public List<string> SubCategories { get; set; } = new List<string>();
        /// <summary>
        /// Subclasses append here; readers see it through ItemQuantities only.
        /// </summary>
        protected List<StoreItemQuantity> mItemQuantities = new List<StoreItemQuantity>();
        public IReadOnlyList<StoreItemQuantity> ItemQuantities { get { return mItemQuantities; } }
        public class StoreItemQuantity
        {
            public string StoreId { get; protected set; }
            public int Quantity { get; protected set; } = 1;
            /// <summary>
            /// Null means no replaced quantity was given.
            /// </summary>
            public int? OldQuantity { get; protected set; } = null;

            public StoreItemQuantity(string storeId, int quantity, int? oldQuantity)
            {
              StoreId = storeId;
              Quantity = quantity;
              OldQuantity = oldQuantity;
            }
        }

        public bool IsHeader { get; protected set; }

        public bool IsPromo { get; protected set; } = false;

        public DateTime PromoEndTime { get; protected set; }

        public string StoreId { get; protected set; }

        public string Slot { get; set; }

        public int Max { get; protected set; }

        protected string LimitId { get; set; }

        /// <summary>
        /// Stays -1 unless a subclass sets it.
        /// </summary>
        public int Remaining { get; protected set; } = -1;

        public string ChildId { get; protected set; } = string.Empty;



        public StoreItemData(StoreType type)
        {
            Category = type;
            IsHeader = true;
            Title = StoreManagerComponent.Instance.GetTitleByStoreType(type);
        }

        /// <summary>
        /// A header for a sub-category: Category becomes the sub type, and the title is looked up
        /// by that sub-category's id within the parent type.
        /// </summary>
        public StoreItemData(StoreType type, StoreType sub)
        {
            Category = sub;
            IsHeader = true;
            var subs = StoreManagerComponent.Instance.GetSubCategoriesFor(type);
            var oo = subs.FirstOrDefault(s => s.Type == sub);
            Title = StoreManagerComponent.Instance.GetSubCategoryTitleByStoreType(type, oo.CategoryId);
        }

        public StoreItemData(StoreType type, string slot, StoreOfflineItem itemData)
        {
            StoreItem = itemData;
            Category = type;
            StoreId = itemData.StoreId;
            Cost = itemData.Price;
            OldCost = itemData.ReplacedPrice;
            Currency = itemData.Currency;

            StorePackItem item;
            // A pack record supplies title, description, image and ChildId together; otherwise
            // ChildId stays empty.
            if ((item = GameDatabase.Instance.TryGetPackItem(StoreId)) != null)
            {
                Title = item.LocSingular;
                Description = item.LocDescription;
                ImageURI = item.GetFullImagePath();
                ChildId = item.ChildId;
            }
            else
            {
                Title = GameDatabase.Instance.GetItemTitle(StoreId);
                Description = GameDatabase.Instance.GetItemDescription(StoreId);
                ImageURI = GameDatabase.Instance.GetItemImage(StoreId);
            }

            // Copied, so later edits to SubCategories don't touch the source item's list.
            SubCategories = new List<string>(itemData.Categories);
            Slot = slot;
            // Bundles add one quantity per contained item with its own id. A plain item adds one
            // quantity keyed by its StoreId.
            if (itemData.IsBundle)
            {
                foreach (BundleItem bundle in itemData.BundleItems)
                {
                    mItemQuantities.Add(new StoreItemQuantity(bundle.Item, bundle.Quantity, bundle.ReplacedQuantity));
                }
            }
            else
            {
                mItemQuantities.Add(new StoreItemQuantity(itemData.StoreId, itemData.Quantity, itemData.ReplacedQuantity));
            }

            // Profile Data might not be available yet, is set late in PPC
            ProfileFields profileData = PlayerProfile.Instance?.ProfileFieldsData;
            string countryCode = OizysManager.GetSystem<lannelia.OnlineLibsUtilsSystem>().GetCountryCodeWithCoppaOverride();
            // Promos are suppressed only when profile data exists, the player is age-restricted
            // and the country code is "IT"; otherwise the item's flag is used.
            if (profileData != null && profileData.IsPlayerAgeRestricted() && countryCode == "IT")
            {
                IsPromo = false;
            }
            else
            {
                IsPromo = itemData.IsPromo;
            }
            // PromoEndTime keeps its default unless the item is a promo whose promotion has an end
            // date.
            if (IsPromo && itemData.Promotion != null && itemData.Promotion.end_date != null)
            {
                PromoEndTime = (DateTime)itemData.Promotion.end_date;
            }
        }
    }
}
