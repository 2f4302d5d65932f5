/*
 * A global component that listens for inventory changes and opens the assemble popup when a shard
 * count first reaches the amount needed for a minifig or a set. OnStart subscribes to the
 * profile's inventory event and OnStop unsubscribes.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using SwfInterface;
using UserInterface;

namespace Game.Components.UI
{
    [Component("UI/Controller/RedirectionPopupController", false)]
    public class RedirectionPopupController : Component
    {
        public static RedirectionPopupController Instance
        {
            // Null when there is no world.
            get                         => GameApplication.Instance.World?.GetGlobalComponent<RedirectionPopupController>();
        }

        public RedirectionPopupController()
        {
        }

        public override void OnStop()
        {
            PlayerProfile.Instance.InventoryValueChangedEvent -= OnInventoryChanged;
        }

        public override void OnStart()
        {
            PlayerProfile.Instance.InventoryValueChangedEvent += OnInventoryChanged;
        }

        /// <summary>
        /// Shards for minifigs already unlocked, or for sets whose rank is above 0, are ignored.
        /// The popup is primed for the item and pushed with GSTownSquare and GSCampaignMap as the
        /// state types.
        /// </summary>
        private void OnInventoryChanged(string storeId, long previous, long current)
        {
            if(GameDatabase.Instance.TryGetCategoryType(storeId) == InventoryItemType.MinifigShard)
            {
                // If we just unlocked the character we have enough shards and are done here
                MinifigData minifig = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(storeId);
                if (minifig != null)
                {
                    return;
                }

                int startingShards = GameDatabase.Instance.GetMinifigStartingShards(storeId);
                // Fires only on the change that crosses the threshold. With 10 starting shards,
                // going from 8 to 12 shows the popup, but 12 to 15 does not.
                if (previous < startingShards && current >= startingShards)
                {
                    // We just reached the starting shard count, show the redirection popup
                    AssemblePopupController popup = new AssemblePopupController();
                    popup.PrimeMFState(storeId);

                    popup.PushToState(null, typeof(GSTownSquare), typeof(GSCampaignMap)); 
                }
            }
            else if(GameDatabase.Instance.TryGetCategoryType(storeId) == InventoryItemType.SetShard)
            {
                LegoSetData currentSetData = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(storeId);
                if(currentSetData != null && currentSetData.Rank > 0)
                {
                    return;
                }
                
                int defaultCount = 1;
                long setShardAmount;
                // The threshold is read under key 1. If that key is missing, TryGetValue leaves
                // setShardAmount at 0, so previous would have to be negative to trigger.
                GameDatabase.Instance.SetShardTable.TryGetValue(defaultCount, out setShardAmount);
                if (previous < setShardAmount && current >= setShardAmount)
                {
                    // We just reached X shards, show the redirection popup
                    AssemblePopupController popup = new AssemblePopupController();
                    popup.PrimeLegoSetState(storeId);

                    popup.PushToState(null, typeof(GSTownSquare), typeof(GSCampaignMap)); 
                }
            }
        }
    }
}
