/*
 * Handles a player's Lego sets by counting the shards held in the inventory. It starts the build
 * of a set, reports whether a set is locked or buildable, gives the shards needed for the next
 * rank, and refreshes the set rank-up notifications. OnPostStart subscribes OnInventoryChanged to
 * the profile's inventory event and OnStop removes it, so while the component runs, any inventory
 * change reruns SetNotifications. Shard and soft-currency costs come from database tables keyed by
 * rank, and key 1 of the shard table is the count needed for the first build.
 */
using Common;
using Game.Components.Notifications;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;

namespace Game
{
    [Component("Sets/Lego Set Manager Component", false)]
    public class LegoSetManagerComponent : Component
    {
        [FileName("Template", "*.tx")]
        public string SetDetailsRoomTemplate { get; set; }

        [FileName("Template", "*.tx")]
        public string UnboxingRoomTemplate { get; set; }

        public static LegoSetManagerComponent Instance
        {
            get
            {
                // Null when the application has no world; otherwise whatever the world returns for
                // this global component.
                return GameApplication.Instance.World?.GetGlobalComponent<LegoSetManagerComponent>();
            }
        }

        private GameStateManager mGSManager { get => GameStateManager.Instance; }

        public LegoSetManagerComponent()
        {

        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            PlayerProfile.Instance.InventoryValueChangedEvent += OnInventoryChanged;
        }

        public override void OnStop()
        {
            base.OnStop();

            PlayerProfile.Instance.InventoryValueChangedEvent -= OnInventoryChanged;
        }

        public void StartBuildSequence(string legoSetStoreId)
        {
            long itemCount = PlayerProfile.Instance.InventoryData.ItemCount(legoSetStoreId);
            // Key 1 is the first-build requirement. For example, with 50 shards held and an entry
            // of 40, the build goes ahead and 40 shards are removed.
            long requiredCount = GameDatabase.Instance.SetShardTable[1];
            bool hasEnoughShards = itemCount >= requiredCount;

            if (hasEnoughShards)
            {
                SetItem test = GameDatabase.Instance.TryGetSetItem(legoSetStoreId);
                mGSManager.GoToState<GSSetBuildMode>(new GSSetBuildMode(legoSetStoreId, test.SetBuildUpTemplate));

                // AddItem is given the negated requirement, which removes the spent shards from
                // the inventory.
                PlayerProfile.Instance.InventoryData.AddItem(legoSetStoreId, -requiredCount);
                PlayerProfile.Instance.LegoSetsProfileData.UnlockSet(legoSetStoreId);
                // Read after UnlockSet so that the profile holds data for this set when its rank
                // is taken for tracking.
                int setRank = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(legoSetStoreId).Rank;
                TrackingEventHelper.CreateSetStarUpEvent(legoSetStoreId, setRank);

                // The server call is not awaited, so the local deduction and unlock stand whatever
                // the server replies.
                MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendUnlockLegoSet(legoSetStoreId, requiredCount));
            }
            else
            {
                GameSoundManager.Instance.PlaySound("play_menu_popup");
                Game.Components.UI.LockedPopupController.SpawnGeneric("You do not have enough shards to build this set.", null, null);
            }
        }

        /// <summary>
        /// Builds one list in two passes and passes it to the notification manager under
        /// SetRankUpReady. The first pass takes locked sets that have at least the first-build
        /// shard count. The second takes owned sets that meet both the next rank's shard count and
        /// its soft-currency cost.
        /// </summary>
        public static void SetNotifications()
        {
            PlayerProfile pp = PlayerProfile.Instance;
            GameDatabase gdb = GameDatabase.Instance;
            CloneableList<ItemIdNotificationData> rankupNotifications = new CloneableList<ItemIdNotificationData>();
            List<LegoSetData> unsortedSetData = pp.LegoSetsProfileData.LegoSetDataList;
            long currentShards;
            long requiredShards;
            // Soft currency is read once and compared against every owned set's cost.
            long playerSC = pp.InventoryData.ItemCount("SoftCurrency");

            List<SetItem> storageSetData = gdb?.TryGetAllLockedSetItems();

            storageSetData.ForEach(setData =>
            {
                currentShards = pp.InventoryData.ItemCount(setData.StoreId);
                requiredShards = gdb.SetShardTable[1];

                if (currentShards >= requiredShards)
                    rankupNotifications.Add(new ItemIdNotificationData()
                    {
                        ID = setData.StoreId,
                        State = NotificationState.New
                    });
            });

            unsortedSetData.ForEach(setData =>
            {
                int nextRank = setData.Rank + 1;

                // A set whose next rank has no entry in either table is skipped. For example, a
                // set at rank 2 is listed only when its shards are at least shard table[3] and its
                // soft currency is at least rank-up cost table[3].
                if (gdb.SetShardTable.ContainsKey(nextRank) &&
                    gdb.SetRankUpCostTable.ContainsKey(nextRank))
                {
                    long currentRankUpCost = gdb.SetRankUpCostTable[nextRank];
                    currentShards = pp.InventoryData.ItemCount(setData.StoreID);
                    requiredShards = gdb.SetShardTable[setData.Rank + 1];

                    if (currentShards >= requiredShards &&
                        playerSC >= currentRankUpCost)
                        rankupNotifications.Add(new ItemIdNotificationData()
                        {
                            ID = setData.StoreID,
                            State = NotificationState.New
                        });
                }
            });

            NotificationManager.Instance.Set(NotificationType.SetRankUpReady, rankupNotifications);
        }

        /// <summary>
        /// A set counts as locked when the profile has no data for its store id, and every set
        /// counts as locked when there is no profile.
        /// </summary>
        public bool IsLegoSetLocked(string storeId)
        {
            var pp = PlayerProfile.Instance;
            if (pp is null)
            {
                return true;
            }
            return pp.LegoSetsProfileData.GetLegoSetData(storeId) == null;
        }

        /// <summary>
        /// Ignores the set's current rank and compares the shards held against entry 1 of the shard
        /// table only.
        /// </summary>
        public bool IsLegoSetRankable(string storeId)
        {
            var pp = PlayerProfile.Instance;
            if (pp is null)
            {
                return false;
            }

            long itemCount = PlayerProfile.Instance.InventoryData.ItemCount(storeId);
            long requiredCount = GameDatabase.Instance.SetShardTable[1];
            bool hasEnoughShards = itemCount >= requiredCount;
            return hasEnoughShards;
        }

        public long GetShardRequirement(string storeId)
        {
            LegoSetData legoSet = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(storeId);

            // For an owned set at rank r this reads key r+1, so rank 3 reads key 4. A set with no
            // data gives a null sum, which falls back to key 1. A missing key leaves the result at
            // 0.
            GameDatabase.Instance.SetShardTable.TryGetValue((long)(legoSet?.Rank + 1 ?? 1), out var shardsRequired);
            return shardsRequired;
        }

        /// <summary>
        /// The arguments are ignored; any inventory change reruns the whole notification scan.
        /// </summary>
        private void OnInventoryChanged(string storeId, long previous, long current)
        {
            SetNotifications();
        }
    }
}
