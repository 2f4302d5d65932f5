/*
 * Record of one purchased store item, serialized to JSON under short keys, with value equality so
 * instances can be compared or looked up by content. One constructor builds the record from an
 * offline store item using its first price; the JSON constructor takes each field directly.
 * Equality and hashing use store, slot, item id, quantity and currency type, so two records that
 * differ only in cost count as equal.
 */
using System;
using lannelia;
using Newtonsoft.Json;
using FilterStatementClass = System.Collections.Generic.List<object>;

namespace Game
{
    public class StorePurchasedItemData : System.IEquatable<StorePurchasedItemData>
    {
        [JsonProperty(PropertyName = "sl")]
        public int Slot { get; private set; }

        [JsonProperty(PropertyName = "st")]
        public StoreType Store { get; private set; }

        [JsonProperty(PropertyName = "id")]
        public string ItemId { get; private set; }

        [JsonProperty(PropertyName = "qt")]
        public int ItemQuantity { get; private set; }

        [JsonProperty(PropertyName = "ct")]
        public string CurrencyType { get; private set; }

        [JsonProperty(PropertyName = "co")]
        public int Cost { get; private set; }

        public StorePurchasedItemData(StoreType store, int slot, OfflineItemsSystem.OfflineItem item)
        {
            // Only prices[0] is read; an empty prices array throws IndexOutOfRangeException.
            Setup(store, slot, item.name, item.amount, item.prices[0].currency, item.prices[0].price);
        }

        [JsonConstructor]
        public StorePurchasedItemData(StoreType store, int slot, string itemId, int itemQuantity, string currencyType, int cost)
        {
            Setup(store, slot, itemId, itemQuantity, currencyType, cost);
        }

        public bool Equals(StorePurchasedItemData other)
        {
            // With a null other, the first comparison sets a null against a non-nullable
            // StoreType, which gives false, so Equals returns false.
            return other?.Store == Store
                && other?.Slot == Slot
                && other?.ItemId == ItemId
                && other?.ItemQuantity == ItemQuantity
                && other?.CurrencyType == CurrencyType;
        }

        public override int GetHashCode()
        {
            // Uses multiply-by-7 accumulation seeded with 13 over the same fields as Equals, so
            // equal records hash alike. Overflow wraps in the default unchecked context. A null
            // ItemId or CurrencyType throws NullReferenceException here.
            int hash = 13;
            hash = (hash * 7) + Store.GetHashCode();
            hash = (hash * 7) + Slot.GetHashCode();
            hash = (hash * 7) + ItemId.GetHashCode();
            hash = (hash * 7) + ItemQuantity.GetHashCode();
            hash = (hash * 7) + CurrencyType.GetHashCode();

            return hash;
        }

        public override bool Equals(object obj)
        {
            // A non-StorePurchasedItemData object becomes null through the as cast and compares
            // unequal.
            return Equals(obj as StorePurchasedItemData);
        }

        private void Setup(StoreType store,
                           int slot,
                           string itemId,
                           int itemQuantity,
                           string currencyType,
                           int cost)
        {
            Store = store;
            Slot = slot;
            ItemId = itemId;
            ItemQuantity = itemQuantity;
            CurrencyType = currencyType;
            Cost = cost;
        }
    }
}
