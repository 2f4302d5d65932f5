/*
 * Keeps the unlocked minifigs keyed by store ID and applies growth changes to them: level and
 * experience, rank, gear slots, gear level and ability ranks. Each change method looks the store
 * ID up first and returns false when it is not unlocked. Unlocking, ranking up and gearing up also
 * send tracking events, and gear upgrades update achievements and unlock abilities. Serialize
 * writes the dictionary values as a JSON array, and Deserialize rebuilds the dictionary from such
 * an array with MinifigData's converter.
 */
using Newtonsoft.Json.Linq;
using Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class MinifigProfileData
    {
        #region Fields
        private Dictionary<string, MinifigData> mUnlockedMinifigs = new Dictionary<string, MinifigData>();
        #endregion

        #region Properties
        /// <summary>
        /// Read-only view of the same dictionary; adding entries goes through UnlockMinifig or
        /// Deserialize, which keep each key equal to its entry's StoreId.
        /// </summary>
        public IReadOnlyDictionary<string, MinifigData> UnlockedMinifigs
        {
            get { return mUnlockedMinifigs; }
        }
        #endregion

        #region Public methods
        public bool UnlockMinifig(MinifigData newMfData)
        {
            // Null input, or a store ID that is already unlocked, returns false with no change. A
            // new minifig also sends a rank tracking event with its current rank.
            if (newMfData != null
                && !IsMinifigUnlocked(newMfData))
            {
                mUnlockedMinifigs.Add(newMfData.StoreId, newMfData);
                TrackingEventHelper.CreateMinifigStarRankUpEvent(newMfData.StoreId, newMfData.Growth.Rank);
                return true;
            }
            
            return false;
        }
          
        public bool SetMinifigLevel(string storeId, int level, int experience)
        {
            if(mUnlockedMinifigs.ContainsKey(storeId))
            {
                MinifigData mfData = mUnlockedMinifigs[storeId];
                mfData.Growth.Level = level;

                // When the new level equals the player level, or 2 if the player is below 2, the
                // given experience is ignored. Experience is then set to that level's table entry.
                // For example, player level 5 and level 5 give ExperienceTable[5], and a missing
                // entry gives 0 because TryGetValue leaves req at default.
                if (mfData.Growth.Level == Math.Max(PlayerProfile.Instance.PlayerLevel, 2))
                {
                    long req = 0;
                    GameDatabase.Instance.ExperienceTable.TryGetValue(mfData.Growth.Level, out req);
                    mfData.Growth.Experience = (int)req;
                }
                else
                {
                    mfData.Growth.Experience = experience;
                }

                return true;
            }
            return false;
        }

        public bool RankUpMinifig(string storeId)
        {
            if (mUnlockedMinifigs.ContainsKey(storeId))
            {
                MinifigData mfData = mUnlockedMinifigs[storeId];
                // The rank is raised by one with no upper limit checked here.
                mfData.Growth.Rank++;

                TrackingEventHelper.CreateMinifigStarRankUpEvent(storeId, mfData.Growth.Rank);
                return true;
            }
            return false;
        }

        public bool SetMinifigGearSlot(string storeId, MinifigGear.Slots slot, bool isSet)
        {
            if(mUnlockedMinifigs.ContainsKey(storeId))
            {
                MinifigData mfData = mUnlockedMinifigs[storeId];
                mfData.Growth.Gear.SetGearSet(slot, isSet);
                return true;
            }
            return false;
        }

        public MinifigGear.SlotState GetSlotState(string storeId, MinifigGear.Slots slot)
        {
            if(mUnlockedMinifigs.ContainsKey(storeId))
            {
                MinifigGear gear = mUnlockedMinifigs[storeId].Growth.Gear;

                // Checks run in this order: an equipped slot is Complete. An owned item gives
                // Equippable or LockedEquippable depending on level, a craftable one gives
                // Craftable or LockedCraftable, and anything else is Empty.
                bool slotIsSet = gear.IsGearEquipped(slot);
                if (slotIsSet)
                {
                    return MinifigGear.SlotState.Complete;
                }

                GearItem item = MinifigGearUtils.GetGearItem(storeId, slot);
                // The level compared below comes from the minifig manager, not from this
                // dictionary.
                MinifigData mfData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId);
                if (item == null)
                {
                    LogUtils.Warning($"Unable to get gear item for Minifig->{storeId} in slot->{slot.ToString()}.");
                    return MinifigGear.SlotState.Empty;
                }

                //You have one and are high enough level to equip it
                if (item.Count > 0)
                {
                    if(mfData.Growth.Level >= item.Stats.LevelRequirement)
                    {
                        return MinifigGear.SlotState.Equippable;
                    }
                    //One ready to equip but level too low
                    return MinifigGear.SlotState.LockedEquippable;
                }

                if(item.CanCraft(1, true))
                {
                    //We can craft the recipe one
                    if(mfData.Growth.Level >= item.Stats.LevelRequirement)
                    {
                        return MinifigGear.SlotState.Craftable;
                    }
                    //Recipe ready but level too low
                    return MinifigGear.SlotState.LockedCraftable;
                }
            }
            // Also reached when the store ID is not unlocked.
            return MinifigGear.SlotState.Empty;
        }

        public bool UpgradeGearLevel(string storeId)
        {
            if (mUnlockedMinifigs.ContainsKey(storeId))
            {
                MinifigItem item = GameDatabase.Instance.TryGetMinifigItem(storeId);
                if(item == null)
                {
                    LogUtils.Error($"Unable to find MinifigItem for id {storeId}.");
                    return false;
                }

                MinifigGear gear = mUnlockedMinifigs[storeId].Growth.Gear;
                // The upgrade happens before the ability loop, so gear.Level already holds the new
                // level when abilities are matched.
                gear.Upgrade();

                AchievementManager.Instance.UpdateAchievements(ActivitySubType.GearUpMinifig);
                TrackingEventHelper.CreateMinifigGearUpEvent(storeId, gear.Level);

                //Unlock the abilities that require the new gear level
                MinifigAbilityItem[] abilityArray = item.Abilities.Values.ToArray();

                // Ability i in the array maps to AbilityRanks[i]. Only abilities whose required
                // gear level equals the new level exactly get rank 1; for example, upgrading to
                // level 3 unlocks those that require 3.
                for(int i = 0; i < abilityArray.Length; ++i)
                {
                    if (gear.Level == abilityArray[i].RequiredGearLevel)
                    {
                        mUnlockedMinifigs[storeId].Growth.AbilityRanks[i] = 1;
                    }
                }
                return true;
            }
            return false;
        }

        public bool SetMinifigAbilityRank(string storeId, int ability, int rank)
        {
            if (mUnlockedMinifigs.ContainsKey(storeId))
            {
                MinifigData mfData = mUnlockedMinifigs[storeId];
                // An index at or past the end of AbilityRanks returns false with no change.
                if (ability < mfData.Growth.AbilityRanks.Length)
                {
                    mfData.Growth.AbilityRanks[ability] = rank;
                    return true;
                }
            }
            return false;
        }

        public static MinifigProfileData Deserialize(JArray data)
        {
            MinifigProfileData profileData = new MinifigProfileData();
            // A null array yields an empty profile, not null.
            if(data == null) return profileData;

            var formatter = new Newtonsoft.Json.JsonSerializer();
            formatter.Converters.Add(new MinifigData.MinifigDataConverter());

            // Null entries are dropped, and ToDictionary throws if two entries share a store ID.
            profileData.mUnlockedMinifigs = data.ToObject<List<MinifigData>>(formatter)
                .Where(mf => mf != null)
                .ToDictionary(mf => mf.StoreId, mf => mf);

            return profileData;
        }

        public JArray Serialize()
        {
            JArray data = JArray.FromObject(UnlockedMinifigs.Values);
            return data;
        }
        #endregion

        #region Private methods
        private bool IsMinifigUnlocked(MinifigData newMfData)
        {
            // Matches on each value's StoreId, which gives the same answer as a key lookup because
            // every key is added as its entry's StoreId.
            foreach(var weakMf in mUnlockedMinifigs)
            {
                if(weakMf.Value.StoreId == newMfData.StoreId)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
