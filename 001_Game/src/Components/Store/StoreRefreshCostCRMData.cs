/*
 * JSON shape of a store refresh cost: a currency type name and an integer price.
 */
using Game.Components.UI;
using Newtonsoft.Json;

namespace Game.Components.Store
{
    public struct StoreRefreshCostCRMData
    {
        [JsonProperty("currencyType")]
        public string CurrencyType { get; set; }

        [JsonProperty("price")]
        public int Price { get; set; }
    }
}
