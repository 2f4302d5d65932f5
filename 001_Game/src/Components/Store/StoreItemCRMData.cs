/*
 * JSON shape of one store item entry, mapped from lower camel case keys; quantity and weight
 * arrive as strings and the level bounds as integers.
 */
using Newtonsoft.Json;

namespace Game.Components.Store
{
    public struct StoreItemCRMData
    {
        [JsonProperty("currencyType")]
        public string CurrencyType { get; set; }

        [JsonProperty("id")]
        public string StoreId { get; set; }

        [JsonProperty("levelMax")]
        public int LevelMax { get; set; }

        [JsonProperty("levelMin")]
        public int LevelMin { get; set; }

        [JsonProperty("quantity")]
        public string Quantity { get; set; }

        [JsonProperty("weight")]
        public string Weight { get; set; }
    }
}
