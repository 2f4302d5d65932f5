using System;
using System.Collections.Generic;
using System.Linq;

using Common;
using Game.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Templates;

using System.ComponentModel;


namespace Game
{
    /// <summary>
    /// A structure to hold the persistent state of the unlocked lego sets.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
	public sealed class LegoSetsProfileData
	{
		[JsonProperty("SetDataList")]
        [TemplateIgnore(true)]
		[Browsable(false)]
		public List<LegoSetData> LegoSetDataList { get; set; } = new List<LegoSetData>();

        [JsonProperty("LastUsedLegoSets")]
        [TemplateIgnore(true)]
		[Browsable(false)]
        public Dictionary<SlotSize, string> LastUsedLegoSets { get; set; } = new Dictionary<SlotSize, string>();

        /// <summary>
        /// Read-only view over the same list, so its Count grows as sets unlock.
        /// </summary>
        public IReadOnlyList<LegoSetData> UnlockedSets { get { return LegoSetDataList; } }

        public delegate void SetUnlockedAction(LegoSetsProfileData data, SetItem item);

        public event SetUnlockedAction OnSetUnlocked;

		public static LegoSetsProfileData Deserialize(JObject data)
		{
			return (data == null) ? new LegoSetsProfileData()
							      : data.ToObject<LegoSetsProfileData>();
		}

		public JObject Serialize()
		{
			return JObject.FromObject(this);
		}

		public LegoSetData GetDefaultSetData(SetItem item)
		{
			return ( item == null ) ? null
				                    : new LegoSetData( item );
		}

        /// <summary>
        /// Unlocks a lego set and notifies any interested service listeners.  Data is the data of the set that is now unlocked.
        /// </summary>
        /// <param name="storeId"></param>
        public void UnlockSet(string storeId)
        {
            if (string.IsNullOrEmpty(storeId))
                return;

            var setItem = Game.GameDatabase.Instance?.TryGetSetItem(storeId);
            if (setItem == null)
                return;

            var item = GetDefaultSetData(setItem);
            if (item != null)
            {
                // Adds to the profile singleton's instance, not necessarily to this one.
                PlayerProfile.Instance?.LegoSetsProfileData.AddLegoSetData(item);
                // The achievement gets the total unlocked count, e.g. 5 after the fifth set.
                AchievementManager.Instance.UpdateAchievements(ActivitySubType.BuildSet, PlayerProfile.Instance.LegoSetsProfileData.UnlockedSets.Count, new List<string> { storeId }, true);
            }

            // Fires even when the set was already unlocked and AddLegoSetData refused it.
            OnSetUnlocked?.Invoke(this, setItem);
        }
		
        /// <summary>
        /// Ranks up a persisted lego set.  It is the responsibility of the caller to decrement the currency from the player's inventory.
        /// </summary>
        /// <param name="storeId"></param>
        public bool RankUpSet(string storeId)
        {
            var legoSetData = GetLegoSetData(storeId);
            if (legoSetData != null)
            {
                ++legoSetData.Rank;
                // Rank counts up one per call with no upper cap; the achievement fires on every
                // rank-up at or past the table size.
                if (legoSetData.Rank >= GameDatabase.Instance.SetShardTable.Count)
                {
                    AchievementManager.Instance.UpdateAchievements(ActivitySubType.MaxSetRank, 1, null, true);
                }
                return true;
            }

            return false;
        }

        private void OnSetDataChanged(object sender, IReadOnlyDictionary<string, GameItem> newSetDefs)
        {
            LogUtils.Assert(newSetDefs != null, "New Set item definitions shouldn't be null!");

            if (newSetDefs == null)
                return;

            foreach(var legoSetData in PlayerProfile.Instance.LegoSetsProfileData.LegoSetDataList)
            {
                if( newSetDefs.ContainsKey(legoSetData.StoreID) )
                {
                    var item = newSetDefs[legoSetData.StoreID];
                    if(item != null)
                    {
                    }
                }
            }			
        }

        /// <summary>
        /// Adds a new lego set to the set data.  Can not overwrite existing lego sets.
        /// </summary>
        /// <param name="legoSetData"></param>
        /// <returns>
        /// True if lego set was successfully added to the list of sets.
        /// </returns>
        public bool AddLegoSetData(LegoSetData legoSetData)
        {			
			// StoreID must be unique within the list; a duplicate is logged and rejected.
			if (GetLegoSetData(legoSetData.StoreID) != null)
			{
				LogUtils.Error("A set with storeID " + legoSetData.StoreID + " already exists.");
				return false;
			}

            LegoSetDataList.Add(legoSetData);
			return true;
        }

        /// <summary>
        /// Retrieves a lego set from the lego set map.  Returns null if not found.
        /// </summary>
        /// <param name="_storeID"></param>
        /// <returns></returns>
        public LegoSetData GetLegoSetData(string _storeID)
        {
            // Linear search with ordinal string equality; null only matches a stored null StoreID.
            var data = LegoSetDataList.Find(setData => setData.StoreID == _storeID);
            return data;
        }

        /// <summary>
        /// Sets the last used lego set id for the associated size.
        /// </summary>
        /// <param name="storeId"></param>
        public void SetLastUsedLegoSet(string storeId)
        {
            if( storeId != "" )
            {
                // A way to figure out the slot size from the provided id.
				var slotSize = GameDatabase.Instance.TryGetSetItem(storeId).SlotSize;
                // One entry per slot size; a later set of the same size replaces the earlier one.
                LastUsedLegoSets[slotSize] = storeId;
            }
        }

        /// <summary>
        /// Tries to get the last used lego set for the corresponding size.
        /// 
        /// Returns null if it's the first time you're trying to load a lego set of said size.
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public SetItem TryGetLastUsedLegoSet(SlotSize size)
		{
			if( LastUsedLegoSets.ContainsKey( size ) )
			{
				// Can return null if the stored id no longer resolves in the database.
				return GameDatabase.Instance.TryGetSetItem(LastUsedLegoSets[size]);
			}
            return null;
        }
    }
}
