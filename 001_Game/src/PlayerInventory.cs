/*
 * Holds item counts keyed by string ID, the only field written to JSON. Every add or set goes
 * through a change dispatch that updates tile statistics and notifies the player profile. Hard
 * currency is split between HardCurrency and PaidHardCurrency: ItemCount sums the two, and
 * SpendHardCurrency draws from the paid stock first. Energy helpers cap additions at the gap below
 * a maximum taken from the energy table by player level. AddAllEnergies also feeds event energies,
 * banking the amount while no event list is available.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    [JsonObject(MemberSerialization.OptIn)]
    public class PlayerInventory
    {
        #region Fields
        [JsonProperty("items")]
        private Dictionary<string, long> mItems = new Dictionary<string, long>();
        #endregion

        #region Properties
        public IReadOnlyDictionary<string, long> Items => mItems;
        #endregion

        #region Methods
        public static Tuple<ThemeID, ThemeCurrencyID> GetThemeFromStringId(string id)
        {
            // IDs are read as TC, theme and currency separated by underscores; anything else gives
            // None for both. Theme parsing ignores case but currency parsing does not, and
            // Enum.Parse throws on a name that is not in the enum.
            var splits = id.Split('_');
            if (splits.Length < 3 || splits[0] != "TC")
            {
                return new Tuple<ThemeID, ThemeCurrencyID>(ThemeID.None, ThemeCurrencyID.None);
            }

            ThemeID theme = (ThemeID)Enum.Parse(typeof(ThemeID), splits[1],true);
            ThemeCurrencyID currencyId = (ThemeCurrencyID)Enum.Parse(typeof(ThemeCurrencyID), splits[2]);

            return new Tuple<ThemeID, ThemeCurrencyID>(theme, currencyId);
        }

        public static InventoryItemType GetTypeFromStringId(string id)
        {
            var splits = id.Split('_');
            if (splits.Length < 1)
            {
                return InventoryItemType.None;
            }

            // Only the text before the first underscore is compared, and the comparison is
            // case-sensitive.
            switch (splits[0])
            {
                case "TC":
                    return InventoryItemType.Currency;
                case "Minifig":
                    return InventoryItemType.Minifig;
                case "Set":
                    return InventoryItemType.LegoSet;
                default:
                    return InventoryItemType.None;
            }
        } 

        public void SetItem(string id, long amount, bool suppressCallback = false)
        {
            long currentValue;
            // A new ID reports a previous value of 0. With suppressCallback set, the amount is
            // still stored and only the dispatch is skipped.
            if (!mItems.TryGetValue(id, out currentValue))
            {
                mItems.Add(id, amount);
                if (!suppressCallback) DispatchValueChanged(id, 0, amount);
                return;
            }

            long previousValue = currentValue;
            mItems[id] = amount;
            if (!suppressCallback) DispatchValueChanged(id, previousValue, amount);
        }

        public void AddItem(string id, long amount, bool suppressCallback = false)
        {
            long currentValue;
            if (!mItems.TryGetValue(id, out currentValue))
            {
                mItems.Add(id, amount);
                if (!suppressCallback) DispatchValueChanged(id, 0, amount);
                return;
            }

            long previousValue = currentValue;
            // Amounts may be negative, which is how spending is recorded, and the result is not
            // clamped.
            currentValue += amount;
            mItems[id] = currentValue;
            if (!suppressCallback) DispatchValueChanged(id, previousValue, currentValue);
        }

        private long ItemCount_iternal(string storeID)
        {
            return mItems.ContainsKey(storeID) ? mItems[storeID] : 0;
        }

        public long ItemCount(string storeID)
        {
            if (storeID == null)
            {
                return 0;
            }

            // HardCurrency reads as the sum of free and paid stock; for example, 30 HardCurrency
            // and 20 PaidHardCurrency give 50. Other IDs return their own count, or 0 if absent.
            if (storeID?.Equals("HardCurrency") == true)
            {
                return ItemCount_iternal("HardCurrency")
                       + ItemCount_iternal("PaidHardCurrency");
            }
            else
            {
                return ItemCount_iternal(storeID);
            }
        }

        public bool DoesItemExist(string storeId)
        {
            return mItems.ContainsKey(storeId);
        }

        public int SpendHardCurrency(int amount)
        {
            if (ItemCount("PaidHardCurrency") > 0)
            {
                // currency is the part the paid stock cannot cover. With amount 50 and 20 paid,
                // currency is 30: paid drops by 20, HardCurrency drops by 30, and 20 is returned.
                // With 80 paid, currency clamps to 0 and all 50 come from paid.
                var currency = (int)MathUtils.Clamp(amount - (int)ItemCount("PaidHardCurrency"), 0, amount);

                AddItem("PaidHardCurrency", -(amount - currency));
                AddItem("HardCurrency", -currency);

                return amount - currency;
            }

            // With no paid stock, the whole amount comes from HardCurrency and 0 is returned as
            // the paid part.
            AddItem("HardCurrency", -amount);
            return 0;
        }

        public void AddAllEnergies(int amount, bool limitToMax)
        {
            string[] energyKeys = {
                "Energy", "BinEnergy"
            };

            foreach (string key in energyKeys)
            {
                AddEnergy(amount, key, limitToMax);
            }

            //the rest of this code handles event energies, return if not in event
            var eventEnergyKeys = (CampaignManagerComponent.Instance?.GetEventListData()
                ?.Select(x => x.Campaign.EnergyUsed))?.ToList();

            if (eventEnergyKeys == null)
            {
                //add the event energy to the bank for use for the next event
                AddItem("BankedEventEnergy", amount);
                return;
            }

            //ensure no duplicates from the already added list
            eventEnergyKeys.RemoveAll(e => energyKeys.Contains(e));

            //handle added event energy
            var additionalEnergy = Convert.ToInt32(ItemCount("BankedEventEnergy"));

            // Each event energy gets this call's amount plus the whole banked amount. For example,
            // 5 with 10 banked adds up to 15, still capped when limitToMax is set, and then the
            // bank is cleared.
            foreach (var eventEnergyKey in eventEnergyKeys)
            {
                AddEnergy(amount + additionalEnergy, eventEnergyKey, limitToMax);
            }
            
            //reset the banked event energy
            if (additionalEnergy > 0)
            {
                AddItem("BankedEventEnergy", -additionalEnergy);
            }
        }

        public void AddEnergy(int amount, string energyId, bool limitToMax)
        {
            if (string.IsNullOrWhiteSpace(energyId)) energyId = "Energy";

            if (limitToMax)
            {
                // The addition is capped at the gap below max, so energy already at or above max
                // gets 0 added. A negative amount passes through unchanged, because Min keeps the
                // smaller value.
                int missingAmount = GetMissingEnergy(energyId);
                amount = Math.Min(amount, missingAmount);
            }

            AddItem(energyId, amount);
        }

        public int GetMaxEnergy()
        {
            int maxEnergy;
            // Max energy depends on player level; a level missing from the table gives 0, so
            // GetMissingEnergy then reports 0.
            if (!GameDatabase.Instance.EnergyTable.TryGetValue(PlayerProfile.Instance.PlayerLevel, out maxEnergy))
            {
                return 0;
            }
            return maxEnergy;
        }

        public bool HasUsedEnergy()
        {
            List<string> energyKeys = new List<string>()
            {
                "Energy",
                "BinEnergy"
            };

            CampaignManagerComponent.Instance?.GetEventListData()
                ?.Select(x => x.Campaign.EnergyUsed)
                .ForEach(x => energyKeys.Add(x));

            // Distinct stops an event that uses Energy or BinEnergy from being checked twice. The
            // result is true if any listed energy is below max.
            return energyKeys.Distinct().Any(e => GetMissingEnergy(e) > 0);
        }

        public int GetMissingEnergy(string energyId)
        {
            // For example, max 30 and current 12 give 18, while current 35 gives 0 rather than a
            // negative number.
            int currentEnergy = (int)ItemCount(energyId);
            int maxEnergy = GetMaxEnergy();
            // Cap energy at max energy
            if (currentEnergy >= maxEnergy)
            {
                return 0;
            }
            return maxEnergy - currentEnergy;
        }

        private void DispatchValueChanged(string key, long previousValue, long currentValue)
        {
            var playerProfile = PlayerProfile.Instance;
            if (playerProfile != null)
            {
                InventoryItemType itemCategory;
                // Keys with no category log an error and notify nothing. For shard keys, the
                // change, which may be negative, is added to tile statistics before the profile is
                // notified.
                if (GameDatabase.Instance.ItemCategories.TryGetValue(key, out itemCategory))
                {
                    if (itemCategory == InventoryItemType.MinifigShard)
                        PlayerProfile.Instance.ProfileStatistics.AddToTotalMinifigTilesCollected(
                            (int)(currentValue - previousValue));
                    else if (itemCategory == InventoryItemType.SetShard)
                        PlayerProfile.Instance.ProfileStatistics.AddToTotalSetTilesCollected(
                            (int) (currentValue - previousValue));

                    playerProfile.OnInventoryValueChanged(key, previousValue, currentValue);
                }
                else
                {
                    LogUtils.Error($"Could not find an item category for key '{key}'");
                }
            }
        }
        #endregion

        #region Serialization/Deserialization
        public static PlayerInventory Deserialize(JObject inventoryData)
        {
            if (inventoryData == null)
            {
                //The inventory should not ever be null
                return new PlayerInventory();
            }

            // Fills the opted-in items field from the JSON object.
            PlayerInventory inventory = inventoryData.ToObject<PlayerInventory>();
            return inventory;
        }

        public JObject Serialize()
        {
            JObject data = JObject.FromObject(this);
            return data;
        }
        #endregion
    }
}
