/*
 * Stores a set's store ID and rank for JSON, with only those two properties opted in. Theme and
 * tags are not stored; each call looks the store ID up in the game database.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Common;

namespace Game
{
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class LegoSetData
    {     
        #region Properties
        [JsonProperty("StoreID")]
        public string StoreID { get; set; } = "";

        [JsonProperty("Rank")]
        public int Rank { get; set; } = 1;
        #endregion

        #region Constructors
        public LegoSetData()
        { }

        public LegoSetData(SetItem item)
        {
            StoreID = item.StoreId;
            LogUtils.Assert(StoreID != null, "StoreID is null.");
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns ThemeID.None, and GetTags returns an empty list, when no set item matches the
        /// store ID.
        /// </summary>
        public ThemeID GetTheme()
        {
            SetItem item = GameDatabase.Instance.TryGetSetItem(StoreID);
            return item != null ? item.Theme : ThemeID.None;
        }

        public List<string> GetTags()
        {
            SetItem item = GameDatabase.Instance.TryGetSetItem(StoreID);
            return item != null ? item.GetTagsList() : new List<string>();
        }        
        #endregion
    }
}
