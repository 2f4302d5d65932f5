using Common;
using Game.Components.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Game.Components
{
    /// <summary>
    /// Simple attribute class for storing multiple store types.
    /// </summary>
    public sealed class AssociatedStoresAttribute : Attribute
    {
        public List<StoreType> StoreTypes { get; set; } = new List<StoreType>();
        /// <summary>
        /// Keeps the given order, and duplicates are kept as passed.
        /// </summary>
        public AssociatedStoresAttribute(params StoreType[] stores) => StoreTypes.AddRange(stores);
    }

    public static class StoreTypeExtensions
    {
        /// <summary>
        /// Extension method for StoreType to enumerate it's multiple Associated Stores if needed.
        /// </summary>
        /// <param name="target">Caller (StoreType's)</param>
        /// <returns>A List of all associated StoreTypes's</returns>
        public static List<StoreType> AssociatedStores(this StoreType target)
        {
            List<StoreType> types = new List<StoreType>();
            // The field is looked up by the enum name, so a value with no named member, or one
            // that combines flags, finds no field and falls through to the single-store branch.
            var attr = (AssociatedStoresAttribute)target.GetType().GetField(target.ToString())?.GetCustomAttributes(typeof(AssociatedStoresAttribute), false).FirstOrDefault();
            if (attr != null)
            {
                types.AddRange(attr.StoreTypes);
            }
            else
            {
                // INVALID with no attribute maps to an empty list, so callers looping over the
                // result do nothing for it.
                if (target != StoreType.None)
                    types.Add(target);
            }
            return types;
        }
    }

    /// <summary>
    /// This class contains all of the configuration data for a <see cref="StoreType"/>
    /// </summary>
    public class StoreData
    {
        /// <summary>
        /// This is the icon that is displayed if there is no content to present in the store type.
        /// </summary>
        [System.ComponentModel.Description("Store Image to show in the message box when there are no item")]
        public string StoreImage { get; set; }

        /// <summary>
        /// Defines a localization string for when store is unavailable for some other reason.
        /// </summary>
        [System.ComponentModel.Description("Localization Key for when the store is unavailable for whatever reason.")]
        public string UnavailableLoc { get; set; }

        /// <summary>
        /// The store type.
        /// If the store has multiple "tabs" this will be the default store tab.
        /// If the store does NOT have multiple tabs, do not define the Tab data.
        /// If the store does have multiple tabs, do define tab data and use these for the store type.
        /// </summary>
        [System.ComponentModel.Description("The actual \"Store's\" Id, this is ignored if there are sub categories defined.")]
        public StoreType Type { get; set; }

        /// <summary>
        /// The localization key for this store's name.
        /// If the store has multiple "tabs" this will be the default store tab.
        /// If the store does NOT have multiple tabs, do not define the Tab data.
        /// If the store does have multiple tabs, do define tab data and use these for the store type.
        /// </summary>
        [System.ComponentModel.Description("Localization Key for Store")]
        public string Loc { get; set; }

        /// <summary>
        /// The priority in which this store will be placed in the ordering of store types displayed in the interface.
        /// </summary>
        [System.ComponentModel.Description("Priority in which it is located in the store UI. Higher priority is higher up on the UI list.")]
        [Ixtarex.Util.Range(0, 10)]
        public int Priority { get; set; } = 0;

        /// <summary>
        /// Starts out empty rather than null, so a store with no sub-categories can be enumerated
        /// directly.
        /// </summary>
        public List<StoreSubCategoryData> SubCategory { get; set; } = new List<StoreSubCategoryData>();
    }

    /// <summary>
    /// This class contains all of the configuration data for a sub type of a <see cref="StoreData"/>
    /// </summary>
    public class StoreSubCategoryData
    {
        /// <summary>
        /// This is the category data as it exists in store data.
        /// E.g. MY_CYLENIAC <see cref="StoreType.EQUIPMENT"/>, the "category" would be "DUAL_SHOTGUN"
        /// or MY_WORLD <see cref="StoreType.WORLD"/> the "category" would be "WEST_WORLD_1-3".
        /// </summary>
        [System.ComponentModel.Description("CROM Category String ( NOT THE EXTRA CATEGORY)")]
        public string CategoryId { get; set; }

        /// <summary>
        /// The relative store type.
        /// </summary>
        [System.ComponentModel.Description("The actual \"Sub-Store's\" Id")]
        public StoreType Type { get; set; }

        /// <summary>
        /// The localization key for this "tab" type's name.
        /// </summary>
        [System.ComponentModel.Description("Localization Key for the sub-category")]
        public string Loc { get; set; }

        /// <summary>
        /// The priority in which this store will be placed in the ordering of store types displayed in the interface.
        /// </summary>
        [System.ComponentModel.Description("Priority in which it is located in the store UI. Higher priority is higher up on the UI list.")]
        [Ixtarex.Util.Range(0, 10)]
        public int Priority { get; set; } = 0;
    }

    #region Config
    [Serializable]
    public class StoreConfig
    {
        public StoreType store;
        public StoreCurrency resetCurrencyType;
        public int resetPrice;
        public int rotationTime;
        public int storeSeed;
        /// <summary>
        /// Keyed by a string taken from the JSON object's property names.
        /// </summary>
        public Dictionary<string, StoreOfflineItem> items;
    }

    class DateTimeConverter : Newtonsoft.Json.JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Applied only through the attribute on the promotion dates, so CanConvert is not what
            // selects this converter there.
            return objectType == typeof(long) || objectType == typeof(string);
        }

        /// <summary>
        /// Read-only: the catalogue is only loaded from JSON, never written back out.
        /// </summary>
        public override bool CanWrite => false;
        public override bool CanRead => true;

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            LogUtils.Assert(reader.ValueType == typeof(long) || reader.ValueType == typeof(string), "Expected time to be a UTC integer or DateTime string!");
            if (reader.ValueType == typeof(long))
            {
                // Unix seconds become a DateTime marked UTC, so later comparisons against UTC
                // clock values need no conversion. Example: 86400 reads as midnight on 2 January
                // 1970, UTC.
                return DateTime.SpecifyKind(DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(reader.Value)).DateTime, DateTimeKind.Utc);
            }
            else if (reader.ValueType == typeof(string))
            {
                // RoundtripKind keeps the kind the text states: a trailing "Z" gives a UTC value,
                // an offset gives local time, and no zone gives an unspecified kind. Invariant
                // culture keeps parsing the same on every device locale.
                if (DateTime.TryParse(reader.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out DateTime result))
                {
                    return result;
                }
            }
            // Text that does not parse, or any other token type, yields null, so the promotion
            // date stays unset instead of failing the whole catalogue read.
            return null;
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }

    [Serializable]
    public class StorePromotion
    {
        public string description = "";
        [Newtonsoft.Json.JsonConverter(typeof(DateTimeConverter))]
        public DateTime? start_date;
        [Newtonsoft.Json.JsonConverter(typeof(DateTimeConverter))]
        public DateTime? end_date;
    }

    [Serializable]
    public class StoreOfflineItem
    {
        /// <summary>
        /// SKU, "Stock Keeping Unit", is NOT the STORE ID.
        /// DIRECT PURCHASING ON STORE IDS IS FORBIDDEN.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("item")]
        protected string item;

        [Newtonsoft.Json.JsonProperty("category")]
        protected List<string> category;

        [Newtonsoft.Json.JsonProperty("billing_methods")]
        protected List<BillingMethod> billing_methods;

        [Newtonsoft.Json.JsonProperty("_id")]
        protected string _id;

        [Newtonsoft.Json.JsonProperty("quantity")]
        protected int? quantity;

        [Newtonsoft.Json.JsonProperty("replaced_quantity")]
        protected int? replaced_quantity;

        [Newtonsoft.Json.JsonProperty("promotion")]
        protected StorePromotion promotion;

        [Newtonsoft.Json.JsonProperty("bundle")]
        protected List<BundleItem> bundle;

        [Newtonsoft.Json.JsonProperty("hidden")]
        protected bool hidden;

        public bool IsBundle => bundle != null && bundle.Count > 0;

        /// <summary>
        /// Counts as a promotion when the current price is below a nonzero replaced price, or when
        /// more is granted than before. For a bundle, only its own items are checked. For example,
        /// price 80 against replaced 100 is a promotion, and quantity 12 against replaced 10 is one
        /// too.
        /// </summary>
        public bool IsPromo => (ReplacedPrice != 0 && Price < ReplacedPrice) || (IsBundle ? bundle.Any(bi => bi.IsPromo) : ReplacedQuantity != 0 && Quantity > ReplacedQuantity);

        /// <summary>
        /// An explicit quantity wins. Otherwise the first bundle entry's quantity is used, and 0
        /// when there is neither.
        /// </summary>
        public int Quantity => quantity ?? BundleItems?.FirstOrDefault()?.Quantity ?? 0;
        /// <summary>
        /// Without an explicit value, a bundle takes the first entry whose replaced quantity is
        /// positive. A plain item falls back to 0, which IsPromo reads as "no previous quantity".
        /// </summary>
        public int ReplacedQuantity => replaced_quantity ?? (IsBundle ? BundleItems.Where(bi => bi.ReplacedQuantity > 0).FirstOrDefault()?.ReplacedQuantity ?? 0 : 0);

        public string StoreId => _id;

        /// <summary>
        /// Only the first billing method and its first price are read. An item with no billing
        /// methods or no prices throws here, as do Price and ReplacedPrice on the same paths.
        /// </summary>
        public StoreCurrency Currency => billing_methods.FirstOrDefault().price.FirstOrDefault().currency;
        public int Price    => billing_methods.FirstOrDefault().price.FirstOrDefault().price;
        /// <summary>
        /// A missing replaced price list, or an empty one, gives 0, which IsPromo treats as "no
        /// previous price".
        /// </summary>
        public int ReplacedPrice => billing_methods.FirstOrDefault().replaced_price?.FirstOrDefault()?.price ?? 0;

        public string Item => item;
        /// <summary>
        /// Maps each granted item to its amount. ToDictionary throws if a bundle lists the same
        /// item twice. For a plain item, item must not be null, because it becomes the dictionary
        /// key.
        /// </summary>
        public Dictionary<string, int> Items => IsBundle ? bundle.ToDictionary(x => x.Item, x => x.Quantity) : new Dictionary<string, int> { [item] = Quantity };
        public IReadOnlyList<BundleItem> BundleItems => bundle;

        public IReadOnlyList<string> Categories => category;

        public StorePromotion Promotion => promotion;
    }

    [Serializable]
    public class BillingMethod
    {
        public string type;
        public string name;
        public List<BillingPrice> price;
        public List<BillingPrice> replaced_price;
    }

    [Serializable]
    public class BillingPrice
    {
        public StoreCurrency currency;
        public int price;
    }

    [Serializable]
    public class BundleItem
    {
        [Newtonsoft.Json.JsonProperty("item")]
        protected string item;
        [Newtonsoft.Json.JsonProperty("replaced_quantity")]
        protected int? replaced_quantity;
        [Newtonsoft.Json.JsonProperty("quantity")]
        protected int quantity;
        public bool IsPromo => ReplacedQuantity != 0 && Quantity > ReplacedQuantity;
        public string Item => item;
        public int Quantity => quantity;
        public int ReplacedQuantity => replaced_quantity ?? 0;
    }
    #endregion
}
