using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;

namespace Game.Components.UI.Data
{
    /// <summary>
    /// Provides UI/UX ready data for a minifigure.
    /// Contains no logic or updates any data state.
    /// </summary>
    public class CollectionMinifigUIData : MinifigUIData
    {
        // Accessors
        /// <summary>
        /// The amount of current stored shards
        /// </summary>
        public long CurrentShards { get; private set; } = 0;
        /// <summary>
        /// The amount of shards required to fuse into this minifigure
        /// </summary>
        public long RequiredShards { get { return mRequiredShards; } }
        /// <summary>
        /// Is this Minifigure assigned to an Assigment or Activity?
        /// </summary>
        public bool IsAssigned { get { return AssignmentType != MinifigAssignmentType.None; } }
        /// <summary>
        /// The ID of the current assignment or activity, if applicable  
        /// </summary>
        public MinifigAssignmentType AssignmentType { get; private set; }
        /// <summary>
        /// The notification state for this Minifigure at the collection
        /// </summary>
        public NotificationState Notification { get; set; }
        /// <summary>
        /// The rarity of this minifigure
        /// </summary>
        public MinifigRarityID Rarity { get; private set; }
        /// <summary>
        /// The theme of this minifigure
        /// </summary>
        public ThemeID Theme { get; private set; }
        /// <summary>
        /// A % of Shard progress toward FusionLevel
        /// </summary>
        public float ShardProgress
        {
            get
            {
                // Percentage is floored and clamped to 0..100; 30 of 120 shards gives 25. If
                // RequiredShards is 0 the division is not by an integer, so no exception is
                // thrown.
                return GameMath.Clamp(GameMath.FloorInt((float)CurrentShards / (float)RequiredShards * 100.0f), 0, 100);
            }
        }
        /// <summary>
        /// The Tags attached to a minifig
        /// </summary>
        public List<string> Tags { get; protected set; } = new List<string>();

        // Class members
        long mRequiredShards = 0;

        /// <summary>
        /// The base constructor has already run RefreshData, so shards and lock state are in place
        /// before rarity and theme are read.
        /// </summary>
        public CollectionMinifigUIData(string storeId) : base(storeId)
        {
            GameDatabase gameDatabase = GameDatabase.Instance;

            MinifigItem item = gameDatabase?.TryGetMinifigItem(StoreId);
            Common.LogUtils.Assert(item != null, $"Cannot find valid minifig item with id {StoreId}");
            if (item != null)
            {
                Rarity = item.Rarity;
                Theme = item.Theme;
            }
        }

        /// <summary>
        /// Refresh all of the specific data managed by this UI class
        /// </summary>
        public override void RefreshData()
        {
            SetPlayerCollectionData();
            base.RefreshData();
        }

        /// <summary>
        /// Sets the data that is specific to the collection screen
        /// </summary>
        protected virtual void SetPlayerCollectionData()
        {
            PlayerProfile profile = PlayerProfile.Instance;
            GameDatabase gameDatabase = GameDatabase.Instance;

            // Unlike the selection data this looks up locked and unlocked minifigs, so IsLocked is
            // decided separately from the profile's unlocked keys.
            MinifigData memberData = MinifigManagerComponent.Instance?.GetMinifigByStoreId(StoreId);

            Growth = new MinifigGrowth(memberData.Growth);
            IsLocked = !profile.UnlockedMinifigs.Keys.Contains(StoreId);
            CurrentShards = profile.InventoryData.ItemCount(StoreId);
            mRequiredShards = MinifigManagerComponent.Instance.GetShardRequirement(StoreId);
            Tags = memberData.GetTags();
        }
    }
}
