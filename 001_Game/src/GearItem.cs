/*
 * Gear items build their image paths, rarity and tier from the packed Stats.Rarity value, and they
 * check equipping and crafting. Stats is looked up in GameDatabase on every read, so the methods
 * copy it to a local. The crafting checks go through RecursivelyGetMaterialCost, which expands
 * short craftable ingredients into their own recipes. Craft then crafts missing sub-gear
 * recursively, deducts the ingredients and soft currency, adds one item, and tells the server and
 * tracking. GetCurrentCost walks the same recipe tree to total the soft currency.
 */
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using Ixtarex.Templates;
using Common;

namespace Game
{
    public class GearItem : GameItem
    {
        public override string GetFullImagePath()
        {
            return "Menus/images/resources/gear/" + StoreImage + kSuffix;
        }

        public override string BackerImagePath
        {
            get
            {
                string colorId = GetRarityId().GetColorId();
                return "Menus/images/common/" + "ui_item_backer_circle_" + colorId + kSuffix;
            }
        }
        /// <summary>
        /// Stats.Rarity packs the rarity as rarity*3 + tier, so the remainder picks tier 1 to 3.
        /// Rarity 7 gives rarity id 2 and tierGear 1, so the file name ends in _02.png. With no
        /// Stats, tierGear falls to 0.
        /// </summary>
        public string TierImagePath
        {
            get
            {
                ItemRarity rarity = GetRarityId();
                string colorId = rarity.GetColorId();
                int tierGear = Stats?.Rarity - (int)rarity * 3 ?? 0;
                return "Menus/images/common/" + $"ui_gear_tier_{colorId}_0{tierGear + 1}.png";
            }
        }

        public string RarityString
        {
            get
            {
                return GetRarityId().GetRarityName();
            }
        }

        /// <summary>
        /// Dividing by 3 turns the packed 0 to 14 value into a rarity id, so 14 gives 4. An id that
        /// isn't a defined ItemRarity falls back to 0, and so does missing Stats.
        /// </summary>
        private ItemRarity GetRarityId()
        {
            int rarityId = Stats?.Rarity / 3 ?? 0;
            ItemRarity rarity = (ItemRarity)(Enum.IsDefined(typeof(ItemRarity), rarityId) ? rarityId : 0);
            return rarity;
        }

        public int Count
        {
            get
            {
                return (int)PlayerProfile.Instance?.InventoryData?.ItemCount(StoreId);
            }
        }

        /// <summary>
        /// This is a fresh GameDatabase lookup by StoreId on each read. It is null when there is no
        /// entry.
        /// </summary>
        public GearStats Stats
        {
            get
            {
                GearStats gearStats = null;
                GameDatabase.Instance.MinifigGearStats.TryGetValue(StoreId, out gearStats);
                return gearStats;
            }
        }

        /// <summary>
        /// Only unlocked minifigs can equip. An unknown or locked store id gives false.
        /// </summary>
        public bool CanEquip(string figStoreId)
        {
            MinifigData unlockedMinifig = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(figStoreId);
            if (unlockedMinifig != null)
            {
                return CanEquip(unlockedMinifig.Growth);
            }
            return false;
        }

        /// <summary>
        /// Gear is equippable once the minifig's level reaches LevelRequirement. Gear without Stats
        /// is never equippable.
        /// </summary>
        public bool CanEquip(MinifigGrowth minifig)
        {
            GearStats stats = Stats;
            if(stats != null)
            {
                if (minifig.Level >= stats.LevelRequirement)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetCurrentCost(int quantity = 1) => GetCurrentCostInternal(this, quantity);

        /// <summary>
        /// Only ingredients are checked, not the soft-currency cost, and an empty recipe can't be
        /// crafted. The deep check compares the expanded totals from RecursivelyGetMaterialCost.
        /// The shallow check needs each direct ingredient times quantity to be held.
        /// </summary>
        public bool CanCraft(int quantity = 1, bool deep = true)
        {
            PlayerProfile profile = PlayerProfile.Instance;
            GearStats target = this.Stats;
            if(target != null)
            {
                if(target.Recipe.Count == 0)
                    return false;

                if(deep)
                {
                    Dictionary<string, int> baseItemsNeeded = RecursivelyGetMaterialCost(quantity);
                    foreach (var mat in baseItemsNeeded)
                    {
                        if (profile.InventoryData.ItemCount(mat.Key) < mat.Value) return false;
                    }
                }
                else
                {
                    foreach (var item in target.Recipe)
                    {
                        if (profile.InventoryData.ItemCount(item.Key) < item.Value * quantity)
                        {
                            return false;
                        }
                    }
                }
            }else
            {
                LogUtils.Error("No GearStats were found for StoreId: " + StoreId + ".");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Per item, this returns what crafting quantity units would use. Held ingredients count at
        /// their held amount, and a gear ingredient's shortfall is replaced by its own recipe.
        /// Example: recipe A×3, quantity 2, with 4 A held, gives 2 short. If A has recipe B×5 and
        /// no B is held, the result is B 10 and A 4. With no Stats or an empty recipe, it returns
        /// {StoreId: quantity}.
        /// </summary>
        public Dictionary<string, int> RecursivelyGetMaterialCost(int quantity = 1)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            var profile = PlayerProfile.Instance;
            if(Stats != null && Stats.Recipe.Count > 0)
            {
                foreach(var item in Stats.Recipe)
                {
                    // Despite its name, inInventory holds the total needed for this ingredient.
                    long inInventory = item.Value * quantity;
                    // This is the shortfall, clamped to the range 0 to 9999.
                    long required = (long)MathUtils.Clamp(inInventory - (long)profile.InventoryData.ItemCount(item.Key), 0, 9999);
                    if(required > 0)
                    {
                        GearItem gear = GameDatabase.Instance.TryGetGearItem(item.Key);
                        if(gear != null)
                        {
                            // Craftable ingredients are expanded; a shortfall of a non-gear
                            // ingredient is added to the result as is.
                            Dictionary<string, int> deeperCalcs = gear.RecursivelyGetMaterialCost((int)required);
                            foreach(var deepItem in deeperCalcs)
                            {
                                if (!result.ContainsKey(deepItem.Key)) result.Add(deepItem.Key, 0);
                                result[deepItem.Key] += deepItem.Value;
                            }
                        }
                        else
                        {
                            if (!result.ContainsKey(item.Key)) result.Add(item.Key, 0);
                            result[item.Key] += (int)required;
                        }
                    }

                    // The part covered by held stock is added as well, so the deep CanCraft check
                    // also requires that it is still held.
                    if(inInventory - required > 0)
                    {
                        if (!result.ContainsKey(item.Key))
                        {
                            result.Add(item.Key, 0);
                        }
                        result[item.Key] += (int)(inInventory - required);
                    }
                }
            }else
            {
                result.Add(StoreId, quantity);
            }
            return result;
        }

        /// <summary>
        /// The assert reruns the deep check. Short ingredients are crafted one at a time before the
        /// deduction, and each recursive Craft adds one to the inventory, so the deduction counts
        /// the crafted pieces.
        /// </summary>
        public void Craft()
        {
            LogUtils.Assert(CanCraft(1, true), "Attempting to craft gear: " + StoreId + " without the proper components to do so.");

            PlayerProfile profile = PlayerProfile.Instance;
            GearStats target = this.Stats;
            foreach (var item in target.Recipe)
            {
                if (profile.InventoryData.ItemCount(item.Key) < item.Value)
                {
                    int cur = (int)profile.InventoryData.ItemCount(item.Key);
                    do
                    {
                        GameDatabase.Instance.TryGetGearItem(item.Key).Craft();
                        cur++;

                    } while (cur < item.Value);
                }
                profile.InventoryData.AddItem(item.Key, -item.Value, false);
            }

            // Soft currency and the new item change locally before the server request is made.
            profile.InventoryData.AddItem("SoftCurrency", -target.CraftingCurrencyCost, false);
            profile.InventoryData.AddItem(StoreId, 1, false);

            // Server call to get crafting done
            MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendCraftedGear( target.StoreId ));

            // Tracking records the recipe and the soft currency spent on this single craft.
            TrackingEventHelper.CreateGearCraftedEvent(StoreId, target.Recipe);

            TrackingEventHelper.CreateCurrencySpentEvent(
                TRACKING_CURRENCY.TRACKING_CURRENCY_SOFT_CURRENCY_1
                , target.CraftingCurrencyCost
                , TrackingEventHelper.GetInternalItemID(StoreId)
                , 0
                , 1
                , TRACKING_SCREEN.TRACKING_SCREEN_MINIFIG_DETAILS
                , TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_GEAR_CRAFTING
                , 0);
        }

        /// <summary>
        /// Soft currency needed to craft the missing quantity, adding the cost of crafting each
        /// ingredient's recipe amount for every missing piece.
        /// </summary>
        private int GetCurrentCostInternal(GearItem target, int quantity = 1)
        {
            // A null target, as the ingredient lookup below can give, adds nothing.
            if(target == null)
                return 0;

            if(quantity < 1)
                return 0;

            PlayerProfile profile = PlayerProfile.Instance;
            GearStats targetStats = target.Stats;
            int cost = 0;
            // Gear with zero crafting cost adds nothing, and its recipe is not walked.
            if (targetStats != null && targetStats.CraftingCurrencyCost > 0)
            {
                int inInventory = (int)profile.InventoryData.ItemCount(target.StoreId);
                // Held copies lower the number to craft. Needing 3 with 1 held at a cost of 50
                // adds 100. Each ingredient's recipe amount times 2 is then costed the same way.
                if ( inInventory < quantity)
                {
                    int needed = quantity - inInventory;
                    cost += target.Stats.CraftingCurrencyCost * needed;
                    foreach (var item in targetStats.Recipe)
                    {
                        GearItem gear = GameDatabase.Instance.TryGetGearItem(item.Key);
                        cost += GetCurrentCostInternal(gear, item.Value * needed);
                    }
                }
                return cost;
            }
            return 0;
        }
    }

    /// <summary>
    /// Rarity packs rarityId*3 + tier in the range 0 to 14, which GearItem unpacks. Recipe maps
    /// ingredient store ids to the count used per craft.
    /// </summary>
    public class GearStats
    {
        public string StoreId { get; set; } = string.Empty;
        public Dictionary<MinifigAttributeId, int> Attributes = new Dictionary<MinifigAttributeId, int>();
        public Dictionary<string, int> Recipe = new Dictionary<string, int>();
        public int CraftingCurrencyCost { get; set; } = 0;
        public int Rarity { get; set; } = 0;
        public int LevelRequirement { get; set; } = 1;
    }

}
