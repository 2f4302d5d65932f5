/*
 * Manages the player's minifigs as a world-level global component. It checks and performs
 * activation, rank up, level up, ability ranks and gear changes against the player inventory and
 * the game database, and mirrors most changes to the server with fire-and-forget calls. Costs come
 * from tables keyed by the next rank or level, so most checks look up the entry at the current
 * value plus one and treat a missing entry as zero. Most mutating methods end by rebuilding every
 * minifig notification list. The same rebuild runs when the profile loads, the inventory changes
 * or the player level changes, through handlers attached in OnPostStart. State is read from and
 * written to PlayerProfile.Instance and GameDatabase.Instance rather than held in this component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Common;
using Game.Components.Notifications;
using Game.Components.UI;
using Ixtarex.Engine;
using Component = Ixtarex.Engine.Component;
using Ixtarex.Util;

namespace Game
{
    [Component("Minifig/Minifig Manager Component")]
    public class MinifigManagerComponent : Component
    {
        /// <summary>
        /// Resolves through the current world's global components on each access; it yields null
        /// while GameApplication has no world, so callers outside a running world must check for
        /// null.
        /// </summary>
        public static MinifigManagerComponent Instance => GameApplication.Instance.World?.GetGlobalComponent<MinifigManagerComponent>();
        
        #region Variable & Properties
        
        /// <summary>
        /// Set to true by TryActivateMinifig and TryRankUpMinifig after a successful spend; nothing
        /// in this class reads it or sets it back to false.
        /// </summary>
        public bool mIsCompletable = false;

        /// <summary>
        /// Set to true only by a successful TryGearUpMinifig; this class never clears it.
        /// </summary>
        public bool mIsGearUpCompletable = false;

        /// <summary>
        /// Raised only from UnlockMinifig, and only when the profile reports that the minifig was
        /// actually added, so a repeated unlock of the same store ID does not fire it.
        /// </summary>
        public event EventHandler<MinifigData> OnMinifigUnlocked;
        
        /// <summary>
        /// This and the seven properties below are the weights of the linear formula in the
        /// Description attribute; each defaults to zero, and this class only stores them without
        /// reading them.
        /// </summary>
        [Description("ModSpeed * Speed + ModMaxHP * MaxHP + ModDamage * Damage + ModDefense * Defense + ModDodge * Dodge + ModAccuracy * Accuracy + ModCritRate * Crit Rating + ModCritMult * Crit Mult")]
        public double ModSpeed { get; set; } = 0;
        [Description("ModSpeed * Speed + ModMaxHP * MaxHP + ModDamage * Damage + ModDefense * Defense + ModDodge * Dodge + ModAccuracy * Accuracy + ModCritRate * Crit Rating + ModCritMult * Crit Mult")]
        public double ModMaxHP { get; set; } = 0;
        [Description("ModSpeed * Speed + ModMaxHP * MaxHP + ModDamage * Damage + ModDefense * Defense + ModDodge * Dodge + ModAccuracy * Accuracy + ModCritRate * Crit Rating + ModCritMult * Crit Mult")]
        public double ModDamage { get; set; } = 0;
        [Description("ModSpeed * Speed + ModMaxHP * MaxHP + ModDamage * Damage + ModDefense * Defense + ModDodge * Dodge + ModAccuracy * Accuracy + ModCritRate * Crit Rating + ModCritMult * Crit Mult")]
        public double ModDefense { get; set; } = 0;
        [Description("ModSpeed * Speed + ModMaxHP * MaxHP + ModDamage * Damage + ModDefense * Defense + ModDodge * Dodge + ModAccuracy * Accuracy + ModCritRate * Crit Rating + ModCritMult * Crit Mult")]
        public double ModDodge { get; set; } = 0;
        [Description("ModSpeed * Speed + ModMaxHP * MaxHP + ModDamage * Damage + ModDefense * Defense + ModDodge * Dodge + ModAccuracy * Accuracy + ModCritRate * Crit Rating + ModCritMult * Crit Mult")]
        public double ModAccuracy { get; set; } = 0;
        [Description("ModSpeed * Speed + ModMaxHP * MaxHP + ModDamage * Damage + ModDefense * Defense + ModDodge * Dodge + ModAccuracy * Accuracy + ModCritRate * Crit Rating + ModCritMult * Crit Mult")]
        public double ModCritRate { get; set; } = 0;
        [Description("ModSpeed * Speed + ModMaxHP * MaxHP + ModDamage * Damage + ModDefense * Defense + ModDodge * Dodge + ModAccuracy * Accuracy + ModCritRate * Crit Rating + ModCritMult * Crit Mult")]
        public double ModCritMult { get; set; } = 0;
        #endregion
        
        #region Component lifecycle

        public override void OnPostStart()
        {
            // All three handlers attached below end in UpdateNotifications, so notification state
            // follows profile loads, inventory changes and player level changes;
            // PlayerProfile.Instance must already exist when this runs.
            base.OnPostStart();
            // Ensure we don't add multiple subscriptions if this code somehow gets re-run
            PlayerProfile.Instance.InventoryValueChangedEvent -= OnInventoryChanged;
            PlayerProfile.Instance.InventoryValueChangedEvent += OnInventoryChanged;
            PlayerProfile.Instance.ProfileFieldChangedEvent -= OnProfileFieldChanged;
            PlayerProfile.Instance.ProfileFieldChangedEvent += OnProfileFieldChanged;
            PlayerProfile.Instance.OnProfileLoadCompleteEvent -= OnProfileLoaded;
            PlayerProfile.Instance.OnProfileLoadCompleteEvent += OnProfileLoaded;
        }
        
        private void OnProfileLoaded(object sender, EventArgs e)
        {
            // A freshly loaded profile replaces the unlocked set and the inventory, so every
            // notification list is rebuilt from scratch.
            UpdateNotifications();
        }
        
        private void OnInventoryChanged(string storeId, long previous, long current)
        {
            // Any inventory change can affect shard, currency, XP or gear counts, so the store ID
            // and the amounts are ignored and everything is recomputed.
            UpdateNotifications();
        }
        
        #endregion

        #region GameObject related
        /// <summary>
        /// Spawns the given minifig and sets the MinifigComponent's MinifigData to the data passed in. Returns null if failed.
        /// </summary>
        /// <param name="parent">GameObject to be the parent of the newly spawned object. Defaults to root of world if not specified</param>
        /// <param name="data">Data container containing the data of the minifig to be spawned.</param>
        /// <returns>The newly spawned minifig.</returns>
        public GameObject SpawnMinifig(
            GameObject parent,
            MinifigData data)
        {
            // A null data is rejected before any world or database access; the spawn is logged as
            // an error and null is returned.
            if (data == null)
            {
                LogUtils.Error("Trying to spawn null Minifig");
                return null;
            }
            
            if (parent == null)
            {
                // With no parent given, the object is attached under the world's root.
                parent = World.Root;
            }
            
            // GetMinifigItem already logs a missing database entry, so this line only has to bail
            // out.
            MinifigItem item = GetMinifigItem(data.StoreId);
            if(item == null) return null;
            
            var go = TemplateUtils.CreateObject(
                parent,
                item.Template);

            // If template creation yields null, no MinifigComponent is added and the null is
            // passed back to the caller.
            go?.AddComponent<MinifigComponent>(data);
            
            return go;
        }
        #endregion
        
        #region Field Methods
        /// <summary>
        /// Returns true if the minifig can level up given the parameters used.
        /// </summary>
        /// <param name="storeId">Store ID of minifig to check.</param>
        /// <param name="xp">Minifig XP to check.</param>
        /// <param name="currency">Soft Currency to check.</param>
        /// <returns></returns>
        public bool CanMinifigLevelUp(string storeId, int xp, int currency)
        {
            // Unknown IDs trip the assert and then fall through to false, so builds that do not
            // stop on asserts still get a defined answer.
            MinifigItem item = GameDatabase.Instance.TryGetMinifigItem(storeId);
            LogUtils.Assert(item != null, $"Unable to find minifig with id of {storeId}.");
            if (item != null)
            {
                return CanMinifigLevelUp(item, xp, currency);
            }
            return false;
        }
        
        /// <summary>
        /// Returns experience remaining till Minifig Leveling.
        /// </summary>
        public int GetExpRequiredToLevelUpMinifig(string storeId)
        {
            // Only unlocked minifigs have growth data; a locked one returns -1 after the assert.
            MinifigData data = GetUnlockedMinifigByStoreId(storeId);
            LogUtils.Assert(data != null, "Unable to get exp requirement for locked minifig -> " + storeId);
            if (data == null)
            {
                return -1;
            }

            long currentXP = data.Growth.Experience;

            // Exp requirement to level up
            long xpRequirement;
            // The table is keyed by the target level, so a level-3 minifig reads entry 4; a
            // missing entry leaves the requirement at 0.
            GameDatabase.Instance.ExperienceTable.TryGetValue(data.Growth.Level + 1, out xpRequirement);

            // Result is the target-level XP minus the XP already earned, truncated to int:
            // table[4] = 400 with Experience 250 gives 150. With no table entry, it is zero or
            // negative.
            return (int) (xpRequirement - currentXP);
        }
        
        /// <summary>
        /// Returns soft currency required to level up minifig.
        /// </summary>
        public int GetCurrencyRequiredToLevelUpMinifig(string storeId)
        {
            // Locked minifigs have no level data, so they get -1 after the assert.
            MinifigData data = GetUnlockedMinifigByStoreId(storeId);
            LogUtils.Assert(data != null,
                "Unable to get soft currency requirement for locked minifig -> " + storeId);
            if (data == null)
            {
                return -1;
            }

            long currentCurrency = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");

            // Soft Currency requirement to level up
            long currencyCost;
            // Keyed by target level like the XP table; a missing entry leaves the cost at 0.
            GameDatabase.Instance.LevelUpCostTable.TryGetValue(data.Growth.Level + 1, out currencyCost);
	
            // Returns cost minus the current soft currency balance, so a positive value is how
            // much is missing: cost 500 with 200 on hand gives 300, and a surplus gives a negative
            // number.
            return (int) (currencyCost - currentCurrency);
        }
        
        /// <summary>
        /// Returns true if the player has enough resources to assemble the given minifig.
        /// </summary>
        /// <param name="storeId"></param>
        /// <returns></returns>
        public bool CanActivateMinifig(string storeId)
        {
            // Activation applies only to minifigs not yet in the unlocked set.
            if (GetUnlockedMinifigByStoreId(storeId) != null)
            {
                return false;
            }

            // For a locked minifig, CanMinifigRankUpInternal checks shards only, so the starting
            // rank passed here only feeds a currency lookup whose result is not used on this path.
            return CanMinifigRankUpInternal(storeId, GameDatabase.Instance.GetMinifigStartingRank(storeId));
        }

        /// <summary>
        /// Returns true if the player has enough resources to rank up the given minifig.
        /// </summary>
        /// <param name="storeId">Store ID of minifig to check.</param>
        /// <returns></returns>
        public bool CanMinifigRankUp(string storeId)
        {
            // Guarding on the unlocked set here is what makes the dereference on the next line
            // hold.
            if (GetUnlockedMinifigByStoreId(storeId) == null)
            {
                return false;
            }

            int current = GetUnlockedMinifigByStoreId(storeId).Growth.Rank;
            // At or above the UI maximum rank no further cost is looked up.
            if (current >= MinifigUIUtils.GetMinifigMaxRank())
            {
                return false;
            }
            // Checks against the cost of the next rank; shards come from GetShardRequirement,
            // which also reads the entry for the current rank plus one.
            return CanMinifigRankUpInternal(storeId, current + 1);
        }

        /// <summary>
        /// Tries to assemble the minifig through the given parameters. Will return false if failed to assemble.
        /// </summary>
        /// <param name="storeId">Store ID of minifig to assemble.</param>
        /// <returns></returns>
        public bool TryActivateMinifig(string storeId)
        {
            // Activating twice is an error, not a no-op, and spends nothing.
            if (GetUnlockedMinifigByStoreId(storeId) != null)
            {
                LogUtils.Error($"Minifig of store id {storeId} is already unlocked.");
                return false;
            }
            
            PlayerProfile profile = PlayerProfile.Instance;

            int startingRank = GameDatabase.Instance.GetMinifigStartingRank(storeId);
            long shardRequirement = GetShardRequirement(storeId);
            long currentCurrency = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");

            // Only shards gate activation here; soft currency is neither checked nor spent.
            bool canAssemble = profile.InventoryData.ItemCount(storeId) >= shardRequirement;
            if (canAssemble)
            {
                mIsCompletable = true;
                
                // Shards are removed locally first, so the inventory-changed handler and the later
                // notification rebuild already see the reduced count.
                profile.InventoryData.AddItem(storeId, -shardRequirement);

                MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendUnlockMinifig(storeId, 0, shardRequirement));

                // UnlockMinifig adds the minifig with its starting rank and starting ability ranks
                // and raises OnMinifigUnlocked.
                UnlockMinifig(storeId);

                // The count is taken after the unlock, so it already includes the minifig just
                // added.
                AchievementManager.Instance.UpdateAchievements(ActivitySubType.CollectMF, GetAllUnlockedMinifigs().Count);
                
                UpdateNotifications();
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries to rank up the minifig through the given parameters. Will return false if failed to rank up.
        /// </summary>
        /// <param name="storeId">Store ID of minifig to rank up.</param>
        /// <returns></returns>
        public bool TryRankUpMinifig(string storeId)
        {
            // Callers must pass an unlocked store ID, because the lookup below is dereferenced
            // without a null check.
            PlayerProfile profile = PlayerProfile.Instance;

            int current = GetUnlockedMinifigByStoreId(storeId).Growth.Rank;
            // All requirements are read before RankUpMinifig changes the rank, so they describe
            // the step from current to current + 1.
            long currencyRequirement = GetCurrencyRankUpMinifigRequirement(storeId, current + 1);
            long currentCurrency = profile.InventoryData.ItemCount("SoftCurrency");
            long shardRequirement = GetShardRequirement(storeId);

            // A shortfall queues the not-enough-currency popup with the exact missing amount. The
            // check below then fails, so in that case nothing is spent.
            if (currencyRequirement > currentCurrency)
            {
                long diff = currencyRequirement - currentCurrency;
                NotEnoughResourcesPopupController popup = new NotEnoughResourcesPopupController("SoftCurrency", diff); 
                popup.PushQueued();
            }
            
            // This repeats the max-rank, shard and currency checks, so the popup above is only a
            // hint and this line is what blocks the spend.
            if (!CanMinifigRankUp(storeId))
            {
                LogUtils.Info($"Rank Up Requirements for {storeId} are not met.");
                return false;
            }
            
            mIsCompletable = true;

            // Currency and shards are deducted locally before the server call, which is not
            // awaited.
            profile.InventoryData.AddItem("SoftCurrency", -currencyRequirement);
            profile.InventoryData.AddItem(storeId, -shardRequirement);

            MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendRankUpMinifig(storeId, current + 1, currencyRequirement, shardRequirement));
            
            TrackingEventHelper.CreateCurrencySpentEvent(
                TRACKING_CURRENCY.TRACKING_CURRENCY_SOFT_CURRENCY_1,
                (int) currencyRequirement,
                TrackingEventHelper.GetInternalItemID(storeId),
                current + 1,
                1,
                TRACKING_SCREEN.TRACKING_SCREEN_MINIFIG_DETAILS,
                TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_MINIFIGURE_RANK_UP,
                0
            );
            
            // The profile raises the rank only after the costs for the old rank have been
            // deducted.
            profile.RankUpMinifig(storeId);

            AchievementManager.Instance.UpdateAchievements(ActivitySubType.UpgradeMF, 1);
            
            // Reaching the last key that the rank-up cost table enumerates counts as reaching the
            // maximum rank for the MaxMFRank achievement.
            if (current + 1 >= GameDatabase.Instance.MinifigRankUpCostTable.Keys.Last())
            {
                AchievementManager.Instance.UpdateAchievements(ActivitySubType.MaxMFRank, 1);
            }
            
            UpdateNotifications();
            
            return true;
        }

        public void UnlockMinifig(string storeId)
        {
            // Null or empty IDs and IDs without a database entry are ignored silently.
            if(string.IsNullOrEmpty(storeId)) return;
            
            MinifigItem item = GameDatabase.Instance?.TryGetMinifigItem(storeId);
            if (item == null) return;

            MinifigData data = CreateMinifigData(item);
            // The profile decides whether the minifig is new; when it was already unlocked, no
            // abilities are set, no event is raised and notifications are not rebuilt.
            bool wasAdded = PlayerProfile.Instance.UnlockMinifig(data);
            if (wasAdded)
            {
                // Ability indexes follow the enumeration order of item.Abilities.Values.
                // UpdateNotifications walks the same order, so index i in AbilityRanks refers to
                // the same ability in both places.
                MinifigAbilityItem[] abilities = item.Abilities.Values.ToArray();

                // Every ability starts at rank 0; the loop then raises to rank 1 those whose
                // required gear level the current gear level already meets.
                data.Growth.AbilityRanks = new int[abilities.Length];
                for (int i = 0; i < abilities.Length; ++i)
                {
                    if(abilities[i].RequiredGearLevel > data.Growth.Gear.Level) continue;
                    SetMinifigAbilityRank(data.StoreId, i, 1);
                }
                
                OnMinifigUnlocked?.Invoke(this, data);
                
                UpdateNotifications();
            }
        }

        /// <summary>
        /// Sets the minifig's ability to the ingredient rank.
        /// </summary>
        public void SetMinifigAbilityRank(string storeId, int ability, int rank)
        {
            // Writes go through the profile, so a null profile makes this a no-op; notifications
            // are not rebuilt here.
            PlayerProfile.Instance?.SetMinifigAbilityRank(storeId, ability, rank);
        }

        /// <summary>
        /// Sets the minifig's level and experience to the ingredient level and xp.
        /// </summary>
        public void SetMinifigLevel(string storeId, int level, int experience)
        {
            // The profile stores the new level and XP; each call counts as one level-up toward the
            // LevelUpMF achievement, whatever the size of the level change.
            PlayerProfile.Instance.SetMinifigLevel(storeId, level, experience);
            AchievementManager.Instance.UpdateAchievements(ActivitySubType.LevelUpMF, 1);
            
            UpdateNotifications();
        }

        //Method called when this minifig equips a given gear
        public bool TryEquipMinifigGear(string mfStoreId, GearItem gearItem, MinifigGear.Slots slot)
        {
            // Callers must pass an unlocked minifig, because mfData is dereferenced once a gear
            // item is found in the inventory.
            var mfData = GetUnlockedMinifigByStoreId(mfStoreId);
            PlayerInventory inventory = PlayerProfile.Instance.InventoryData;
            LogUtils.Assert(inventory.ItemCount(gearItem.StoreId) > 0,
                $"Insufficient Vespene Gas; By which I mean, insufficient {gearItem.StoreId}.");
            // Equipping uses up exactly one copy of the gear item and marks only the given slot as
            // filled.
            if (inventory.ItemCount(gearItem.StoreId) > 0)
            {
                inventory.AddItem(gearItem.StoreId, -1);
                mfData.Growth.Gear.SetGearSet(slot, true);
                
                UpdateNotifications();
                
                TrackingEventHelper.CreateMinifigGearEquippedEvent(mfData.StoreId, gearItem.StoreId);
                
                MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendEquipMinifigGear(mfData.StoreId, gearItem.StoreId, slot));

                return true;
            }
            return false;
        }
        
        //Method called when this Minifig upgrades it's gear level
        public bool TryGearUpMinifig(string mfStoreId)
        {
            var profile = PlayerProfile.Instance;
            
            // The profile both checks and applies the gear level upgrade and reports whether it
            // happened; nothing else runs on failure.
            var isGearLevelup = profile.MinifigProfileData.UpgradeGearLevel(mfStoreId);

            if (isGearLevelup)
            {
                // Gear level feeds into minifig power, so the profile's combined power statistic
                // is recomputed before the server is told.
                profile.ProfileStatistics.UpdateTotalCombinedMFPower();
                
                MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendCombineMinifigGear(mfStoreId));

                mIsGearUpCompletable = true;
                
                UpdateNotifications();
            }

            return isGearLevelup;
        }
        #endregion
        
        #region Data Methods
        public IReadOnlyDictionary<string, MinifigData> GetAllUnlockedMinifigs()
        {
            // Returns the profile's live dictionary, or null when there is no profile; callers in
            // this class index it without a null check.
            return PlayerProfile.Instance?.UnlockedMinifigs;
        }

        public IReadOnlyDictionary<string, MinifigItem> GetAllLockedMinifigs()
        {
            var unlocked = GetAllUnlockedMinifigs();
            var all = GameDatabase.Instance.TryGetAllMinifigItems();

            // A new dictionary is built on each call, so later unlocks do not change the result a
            // caller already holds.
            var locked = new Dictionary<string, MinifigItem>();
            
            foreach (MinifigItem item in all)
            {
                if (!unlocked.ContainsKey(item.StoreId))
                {
                    // Add throws on a repeated key, so the database's minifig items must have
                    // distinct store IDs.
                    locked.Add(item.StoreId, item);
                }
            }

            return locked;
        }

        public MinifigData GetUnlockedMinifigByStoreId(string storeId)
        {
            // Returns null for locked or unknown IDs; most methods here use this null to tell
            // locked minifigs from unlocked ones.
            if (GetAllUnlockedMinifigs().ContainsKey(storeId))
            {
                return GetAllUnlockedMinifigs()[storeId];
            }
            return null;
        }

        /// <summary>
        /// This method will grab the corresponding cost for the minifig based on his current rank. It will correct
        /// for if the minifig is not activated yet.
        /// <para>
        /// There is not a good reason to use this over GetMinifigStartingShards of GameDatabase unless you are actually
        /// using this for ranking up a minifig already in the user's inventory.
        ///</para>
        /// </summary>
        public long GetShardRequirement(string storeId)
        {
            long result = 0;
            var data = GetUnlockedMinifigByStoreId(storeId);
            if (data != null)
            {
                // An unlocked minifig pays the shard cost of its next rank: rank 2 reads
                // MinifigShardTable[3], and a missing entry yields 0.
                GameDatabase.Instance.MinifigShardTable.TryGetValue(data.Growth.Rank + 1, out result);
            }
            else
            {
                // A locked minifig pays the database's starting shard amount instead of a rank
                // table entry.
                result = GameDatabase.Instance.GetMinifigStartingShards(storeId);
            }
            return result;
        }

        /// <summary>
        /// This method will grab the corresponding cost for the minifig based on his current rank. It will correct
        /// for if the minifig is not activated yet.
        /// <para>
        /// There is not a good reason to use this over GetMinifigStartingRankCost of GameDatabase unless you are
        /// actually using this for ranking up a minifig already in the user's inventory.
        ///</para>
        /// </summary>
        public long GetRankCostRequirement(string storeId)
        {
            long result = 0;
            var data = GetUnlockedMinifigByStoreId(storeId);
            if (data != null)
            {
                // Same next-rank rule as GetShardRequirement, but read from the rank-up currency
                // table.
                GameDatabase.Instance.MinifigRankUpCostTable.TryGetValue(data.Growth.Rank + 1, out result);
            }
            else
            {
                // A locked minifig uses the starting rank cost from the database.
                result = GameDatabase.Instance.GetMinifigStartingRankCost(storeId);
            }
            return result;
        }
        
        /// <summary>
        /// Returns the first gear tier entry whose Tier equals rank. It is null when the item is
        /// missing (the error is logged) or has no tier list.
        /// </summary>
        public MinifigGearTierInfo GetMinifigGearInfo(string storeId, int rank = 1) =>
            GetMinifigItem(storeId)
                ?.GearTierInfo
                ?.Find(info => info.Tier == rank);

        /// <summary>
        /// This method will create a dummy Minifig class corresponding to the given minifig that is not in top
        /// context. Note that it is kind of heavy-handed, so do not abuse it.
        /// </summary>
        [Obsolete("Not Obsolete, just don't use this for 99% of the time unless you have a good reason to.")]
        public MinifigData GetMinifigByStoreId(string storeId)
        {
            // For a locked minifig the returned data is created on each call and is not added to
            // the profile.
            return GetUnlockedMinifigByStoreId(storeId) ?? CreateMinifigData(storeId);
        }
        #endregion

        #region Helper Methods
        private bool CanMinifigRankUpInternal(string storeId, int rank)
        {
            // The currency lookup uses the rank passed in, but the shard lookup goes through
            // GetShardRequirement, which picks its own rank from unlocked state.
            long currencyRequirement = GetCurrencyRankUpMinifigRequirement(storeId, rank);
            long shardRequirement = GetShardRequirement(storeId);

            bool hasEnoughCurrency = (PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency")
                                     >= currencyRequirement);
            bool hasEnoughShards = (PlayerProfile.Instance.InventoryData.ItemCount(storeId)
                                   >= shardRequirement);

            // A locked minifig needs only shards, so this same helper serves activation checks and
            // rank-up checks.
            if (!GetAllUnlockedMinifigs().ContainsKey(storeId))
            {
                return hasEnoughShards;
            }
            
            return hasEnoughCurrency
                   && hasEnoughShards;
        }
        
        private MinifigData CreateMinifigData(string storeId)
        {
            return new MinifigData(storeId);
        }

        private MinifigData CreateMinifigData(MinifigItem item)
        {
            if (item != null)
            {
                MinifigData data = CreateMinifigData(item.StoreId);
                // The new data starts at the item's configured starting rank rather than at the
                // default of a bare MinifigData.
                data.Growth.Rank = item.StartingRank;
                return data;
            }
            return null;
        }

        private MinifigItem GetMinifigItem(string storeId)
        {
            // Logs a missing item as an error, so callers that only return null need not log
            // again.
            MinifigItem item = GameDatabase.Instance.TryGetMinifigItem(storeId);
            if (item == null)
            {
                LogUtils.Error("Failed to retrieve MinifigItem from the GameDatabase.");
                return null;
            }

            return item;
        }

        private void OnProfileFieldChanged(ProfileFieldType type, long prev, long current)
        {
            // Only player level changes matter here, because the player level caps minifig
            // leveling in the notification rebuild.
            if(type == ProfileFieldType.Level)
            {
                UpdateNotifications();
            }
        }
        
        private void UpdateNotifications()
        {
            // Each list is rebuilt from scratch on every call and then replaces the matching
            // notification type at the end, so stale entries disappear without explicit removal.
            CloneableList<ItemIdNotificationData> rankupNotifications = new CloneableList<ItemIdNotificationData>();
            CloneableList<ItemIdNotificationData> levelupNotifications = new CloneableList<ItemIdNotificationData>();
            CloneableList<ItemIdNotificationData> abilityRankupNotifications = new CloneableList<ItemIdNotificationData>();
            CloneableList<ItemIdNotificationData> equippableGearNotifications = new CloneableList<ItemIdNotificationData>();
            CloneableList<ItemIdNotificationData> gearupNotifications = new CloneableList<ItemIdNotificationData>();
            CloneableList<ItemIdNotificationData> allNeededMaterialsNotifications = new CloneableList<ItemIdNotificationData>();

            List<MinifigData> datas = GetAllUnlockedMinifigs().Values.ToList();

            GameDatabase db = GameDatabase.Instance;
            // Level-up readiness is measured against the player's MinifigXP item count, not
            // against anything stored on the minifig.
            long maxTrainableXP = PlayerProfile.Instance.InventoryData.ItemCount("MinifigXP");
            // The player level is raised to at least 2, so at player level 1 a level-1 minifig
            // still counts as below the cap.
            int playerLevel = Math.Max(PlayerProfile.Instance.PlayerLevel, 2);
            
            //Populate list of IDs that can rank up/level up/gear up
            datas.ForEach((MinifigData data) =>
            {
                // One notification object per minifig is shared by every list it qualifies for, so
                // the same instance can sit in several lists.
                ItemIdNotificationData notif = new ItemIdNotificationData
                {
                    ID = data.StoreId,
                    State = NotificationState.New
                };
                
                // Calls the MinifigData overload, which checks max rank, shards and currency
                // against the tables at rank + 1.
                if (CanMinifigRankUp(data))
                {
                    rankupNotifications.Add(notif);
                }

                // GetExpRequiredToLevelUpMinifig returns -1 for a locked minifig, but every
                // minifig in this loop is unlocked.
                var fitsExp = maxTrainableXP >= GetExpRequiredToLevelUpMinifig(data.StoreId);
                if (data.Growth.Level < playerLevel && fitsExp)
                {
                    levelupNotifications.Add(notif);
                }
                
                MinifigItem item = db.TryGetMinifigItem(data.StoreId);
                if (item != null)
                {
                    MinifigGrowth growth = data.Growth;
                    
                    //Ability Rank Up
                    int abilityIndex = 0;
                    foreach (MinifigAbilityItem ability in item.Abilities.Values)
                    {
                        // Minifigs whose AbilityRanks array is shorter than the item's ability
                        // list skip the extra abilities instead of indexing past the end.
                        if(growth.AbilityRanks.Length <= abilityIndex)
                            continue;
                        
                        int abilityRank = growth.AbilityRanks[abilityIndex];
                        // A rank equal to RankCosts.Count means the ability has no further tier;
                        // otherwise RankCosts[rank] is the cost of the next step, so rank 0 reads
                        // the first tier.
                        if (abilityRank < ability.RankCosts.Count)
                        {
                            AbilityCostTierRank costTier = ability.RankCosts[abilityRank];
                            // CanUpgrade decides affordability, but the cost tier's materials are
                            // listed below whether or not the upgrade is currently possible.
                            if (costTier.CanUpgrade(growth, ability, abilityRank))
                            {
                                abilityRankupNotifications.Add(notif);
                            }
                            
                            // Material notifications
                            foreach (var cost in costTier.Cost)
                            {
                                // Soft currency is not a material, and each material ID appears at
                                // most once across all minifigs in the list.
                                if(cost.Key == "SoftCurrency") continue;
                                if (allNeededMaterialsNotifications.Exists(n => n.ID == cost.Key)) continue;
                                var matNotif = new ItemIdNotificationData()
                                {
                                    ID = cost.Key,
                                    State = NotificationState.New
                                };
                                allNeededMaterialsNotifications.Add(matNotif);
                            }
                        }

                        ++abilityIndex;
                        // Stops once as many entries as item.Abilities holds have been visited.
                        if (abilityIndex >= item.Abilities.Count)
                            break;
                    }

                    //Equippable Gear & Gear Up
                    foreach (MinifigGear.Slots gearSlot in Enum.GetValues(typeof(MinifigGear.Slots)))
                    {
                        // Only empty slots are considered; a slot qualifies when its gear item
                        // exists, can be equipped at the current growth and at least one copy is
                        // owned.
                        if (!growth.Gear.IsGearEquipped(gearSlot))
                        {
                            GearItem gearItem = MinifigGearUtils.GetGearItem(data.StoreId, gearSlot);
                            if (gearItem != null && gearItem.CanEquip(growth) && gearItem.Count > 0)
                            {
                                equippableGearNotifications.Add(notif);
                            }
                        }
                    }
                    
                    // A full gear set means the minifig is ready for the next gear tier, so no
                    // gear materials are listed for it.
                    if (growth.Gear.IsGearSetComplete())
                    {
                        gearupNotifications.Add(notif);
                    }
                    else
                    {
                        // Gear levels start at 1 and tier entries at index 0, so gear level 1
                        // reads GearTierInfo[0].
                        int gearTier = growth.Gear.Level -1;
                        if(item.GearTierInfo != null && gearTier < item.GearTierInfo.Count)
                        {
                            Dictionary<MinifigGear.Slots, string> gears = item.GearTierInfo[gearTier].Gears;
                            foreach (var gearSlot in gears)
                            {
                                if(allNeededMaterialsNotifications.Exists(n => n.ID == gearSlot.Value)) continue;
                                
                                GearItem gear = GameDatabase.Instance.TryGetGearItem(gearSlot.Value);
                                // With a null gear, the lifted comparison is false, so the ID is
                                // still listed; a known gear is skipped only while the minifig is
                                // below its level requirement.
                                if(growth.Level < gear?.Stats.LevelRequirement) continue;
                                
                                var gearNotif = new ItemIdNotificationData()
                                {
                                    ID = gearSlot.Value,
                                    State = NotificationState.New
                                };
                                allNeededMaterialsNotifications.Add(gearNotif);   
                            }
                        }
                    }
                }
            });
            
            //rank up notifications need locked minifigs as well
            List<MinifigItem> lockedMinifigs = GetAllLockedMinifigs().Values.ToList();
            // Locked minifigs count as rank-up ready when both the starting shards and the
            // starting rank cost are covered.
            lockedMinifigs.Where(data => CanMinifigBeAssembled(data))
                .ForEach((MinifigItem data) =>
                {
                    ItemIdNotificationData notif = new ItemIdNotificationData()
                    {
                        ID = data.StoreId,
                        State = NotificationState.New
                    };
                    rankupNotifications.Add(notif);
                });
            
            // Each Set replaces the whole list for its type; with no NotificationManager the
            // rebuilt lists are simply discarded.
            NotificationManager.Instance?.Set(NotificationType.MinifigRankUpReady, rankupNotifications);
            NotificationManager.Instance?.Set(NotificationType.MinifigLevelUpReady, levelupNotifications);
            NotificationManager.Instance?.Set(NotificationType.MinifigAbilityRankUpReady, abilityRankupNotifications);
            NotificationManager.Instance?.Set(NotificationType.MinifigCanEquipGear, equippableGearNotifications);
            NotificationManager.Instance?.Set(NotificationType.MinifigGearTierUpReady, gearupNotifications);
            NotificationManager.Instance?.Set(NotificationType.MaterialNeeded, allNeededMaterialsNotifications);
        }

        /// <summary>
        /// Internal method for the CanMinifigLevelUp method that will return true if the given parameters meet the
        /// requirements needed to level up the minifig.
        ///
        /// <para>This method will check if the minifig exists in the player's profile. If it does not exist in the
        /// player's profile, then it will build a temp copy of it for calculation purposes; this copy will not be
        /// returned in this method.</para>
        /// </summary>
        private bool CanMinifigLevelUp(MinifigItem data, int currentXP, int currentCurrency)
        {
            // Falls back to a new MinifigData that is never stored, so checks on a locked minifig
            // start from that object's default growth.
            MinifigData minifigData = GetUnlockedMinifigByStoreId(data.StoreId);
            minifigData = minifigData ?? new MinifigData(data.StoreId);
            return CanMinifigLevelUp(minifigData, currentXP, currentCurrency);
        }

        /// <summary>
        /// Internal method for the CanMinifigLevelUp method that will return true if the given parameters meet the
        /// requirements needed to level up the minifig.
        /// </summary>
        private bool CanMinifigLevelUp(MinifigData data, int availableXP, int availableCurrency)
        {
            long currentXP = data.Growth.Experience;

            // Exp requirement to level up
            long xpRequirement;
            GameDatabase.Instance.ExperienceTable.TryGetValue(data.Growth.Level + 1, out xpRequirement);

            // Passes when the offered XP covers what is left to reach the next level: table[4] =
            // 400, Experience 250 needs availableXP of at least 150.
            bool sufficientExpAvailable = availableXP >= xpRequirement - currentXP;

            // Soft Currency requirement to level up
            long currentCurrency = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
            // The profile's soft currency balance must be at least the amount passed in.
            bool sufficientCurrencyAvailable = (currentCurrency >= availableCurrency);

            int playerLvl = Math.Max(PlayerProfile.Instance.PlayerLevel, 2);
            // The minifig's level must stay strictly below the player level, raised to a floor of
            // 2.
            bool capNotMet = playerLvl > data.Growth.Level;

            return sufficientExpAvailable
                && sufficientCurrencyAvailable
                && capNotMet;
        }

        /// <summary>
        /// This method returns true if the player has enough resources to assemble the minifig represented by the
        /// passed in data.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool CanMinifigBeAssembled(MinifigItem data)
        {
            long currentMinifigShards = PlayerProfile.Instance.InventoryData.ItemCount(data.StoreId);
            // Assembly uses the database's starting shard and starting rank cost values, not the
            // rank tables.
            long shardRequirement = GameDatabase.Instance.GetMinifigStartingShards(data.StoreId);

            long currentCurrency = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
            long currencyRequirement = GameDatabase.Instance.GetMinifigStartingRankCost(data.StoreId);

            bool hasEnoughShards = currentMinifigShards >= shardRequirement;
            bool hasEnoughCurrency = currentCurrency >= currencyRequirement;

            return hasEnoughShards && hasEnoughCurrency;
        }

        private bool CanMinifigRankUp(MinifigItem data, bool includeCurrency = true)
        {
            // The MinifigData is built fresh from the store ID, so the check uses that default
            // rank and not any unlocked state.
            return CanMinifigRankUp(new MinifigData(data.StoreId), includeCurrency);
        }
        
        private bool CanMinifigRankUp(MinifigData data, bool includeCurrency = true)
        {
            int maxRank = MinifigUIUtils.GetMinifigMaxRank();
            // At max rank, returns false before any table lookup.
            if (data.Growth.Rank >= maxRank)
            {
                return false;
            }

            long currentMinifigShards = PlayerProfile.Instance.InventoryData.ItemCount(data.StoreId);
            
            long shardRequirement;
            // Both tables are keyed by the target rank; a missing entry leaves the requirement at
            // 0, which any count satisfies.
            GameDatabase.Instance.MinifigShardTable.TryGetValue(data.Growth.Rank + 1, out shardRequirement);

            long currentCurrency = PlayerProfile.Instance.InventoryData.ItemCount("SoftCurrency");
            
            long currencyRequirement;
            GameDatabase.Instance.MinifigRankUpCostTable.TryGetValue(data.Growth.Rank + 1, out currencyRequirement);

            return (currentMinifigShards >= shardRequirement)
                   && (!includeCurrency || !(currentCurrency < currencyRequirement));
        }

        private long GetCurrencyRankUpMinifigRequirement(string storeId, int rank)
        {
            // A rank with no table entry costs 0, because TryGetValue leaves the out value at its
            // default.
            GameDatabase.Instance.MinifigRankUpCostTable.TryGetValue(rank, out long currencyRequirement);
            return currencyRequirement;
        }
        #endregion
    }
}
