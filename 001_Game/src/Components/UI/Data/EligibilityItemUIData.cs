/*
 * Builds the UI entry for one minifig or set that is being checked against a battle's
 * restrictions. The constructor records the item type and then loads that item's state from
 * GameDatabase, MinifigManagerComponent and PlayerProfile. That state covers lock status, growth,
 * image, power and shard counts. Only after that does it decide whether the item's Rank meets the
 * restriction's required rank. The order matters because the requirement check switches on
 * ItemType. Everything is computed once, at construction.
 */
using Common;
using Ixtarex.Engine;

namespace Game.Components.UI.Data
{
    public class EligibilityItemUIData : MinifigUIData
    {
        public bool AreAllRequirementsMet { get; private set; }

        public EligibilityItemType ItemType { get; private set; }

        public long CurrentShards { get; private set; }
        public long RequiredShards { get; private set; }

        /// <summary>
        /// Shard progress as a whole percentage, clamped to 0–100. For example, 30 of 80 shards
        /// gives 30/80*100 = 37.5, which floors to 37. Holding more shards than required still
        /// shows 100.
        /// </summary>
        public int ShardProgress
        {
            get { return GameMath.Clamp(GameMath.FloorInt((float) CurrentShards/RequiredShards*100.0f), 0, 100); }
        }

        public string TalismanImageId { get; private set; }

        /// <summary>
        /// ItemType must be set before RefreshRequirement, because GetAreAllRequirementsMet chooses
        /// the rank to compare by ItemType.
        /// </summary>
        public EligibilityItemUIData(string storeId, BattleRestrictions requirement, EligibilityItemType itemType) : base (storeId)
        {
            RefreshItemType(itemType);
            RefreshRequirement(requirement);
        }

        /// <summary>
        /// Does nothing, so values stay as computed in the constructor. A changed profile needs a
        /// new instance.
        /// </summary>
        public override void RefreshData()
        {
        }

        /// <summary>
        /// Any item type other than Minifig is loaded as a set. If the database is null or the id
        /// is not found, neither setup runs and the data fields keep their defaults.
        /// </summary>
        private void RefreshItemType(EligibilityItemType itemType)
        {
            ItemType = itemType;

            if (ItemType == EligibilityItemType.Minifig)
            {
                var item = GameDatabase.Instance?.TryGetMinifigItem(StoreId);
                if (item != null)
                {
                    SetDataForMinifig(item);
                }

            }
            else
            {
                var item = GameDatabase.Instance?.TryGetSetItem(StoreId);
                if (item != null)
                {
                    SetDataForSet(item);
                }
            }
            
        }

        private void RefreshRequirement(BattleRestrictions requirement)
        {
            AreAllRequirementsMet = GetAreAllRequirementsMet(requirement);
        }

        protected override void RefreshImageId(MinifigItem item)
        {
            ImageId = item.GetFullBustImagePath();
        }

        /// <summary>
        /// A set gets a medium card image plus a talisman image. A minifig gets only a full bust,
        /// via the override above.
        /// </summary>
        protected virtual void RefreshImageId(SetItem item)
        {
            ImageId = item.GetMedCardImagePath();
            TalismanImageId = item.GetFullTalismanFlatPath();
        }

        /// <summary>
        /// Reads Growth and IsLocked, so both must be assigned first, as both setup methods do. An
        /// empty StoreId returns early and leaves Power unchanged. Locked items report 0 power
        /// whatever their growth.
        /// </summary>
        protected override void RefreshPower()
        {
            if (string.IsNullOrEmpty(StoreId))
            {
                return;
            }

            var calculator = GameDatabase.Instance?.GetMinifigAttributesCalculator(StoreId);
            LogUtils.Assert(calculator != null, "Cannot find valid attributes calculator for id " + StoreId);

            Power = IsLocked ? 0 : calculator.GetPowerLevel(Growth);
        }

        private void SetDataForMinifig(MinifigItem mfItem)
        {
            // A null result means the player has not unlocked this minifig, and that is what marks
            // it locked.
            MinifigData minifigData = MinifigManagerComponent.Instance.GetUnlockedMinifigByStoreId(StoreId);

            IsLocked = minifigData == null;

            long minifigRequiredForMax = MinifigManagerComponent.Instance.GetShardRequirement(StoreId);

            if (IsLocked)
            {
                // A locked minifig gets a fresh level-0, rank-0 growth so power and rank checks
                // have something to read.
                Growth = new MinifigGrowth {StoreId = StoreId, Level = 0, Rank = 0};
            }
            else
            {
                Growth = new MinifigGrowth(minifigData.Growth);
            }

            RefreshImageId(mfItem);
            RefreshPower();

            RequiredShards = minifigRequiredForMax;
            CurrentShards = PlayerProfile.Instance.InventoryData.ItemCount(StoreId);
        }

        private void SetDataForSet(SetItem setItem)
        {
            // A set counts as owned only when the profile holds a LegoSetData record for it.
            LegoSetData data = PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(StoreId);

            IsLocked = data == null;

            RefreshImageId(setItem);
            // For sets, Growth carries only the owned set's rank, with level fixed at 0. Locked
            // sets get rank 0.
            Growth = new MinifigGrowth { StoreId = StoreId, Level = 0, Rank = IsLocked ? 0 : data.Rank };

            long requiredForMax = 0;
            // The shard target comes from the table's entry for key 1. If the database is null,
            // the call is skipped; if the key is missing, TryGetValue writes 0. Either way
            // RequiredShards ends as 0.
            GameDatabase.Instance?.SetShardTable.TryGetValue(1, out requiredForMax);

            RequiredShards = requiredForMax;
            CurrentShards = PlayerProfile.Instance.InventoryData.ItemCount(StoreId);
        }

        /// <summary>
        /// Compares Rank with the restriction's minifig or set rank according to ItemType. For
        /// example, Rank 3 against RequiredSetRank 4 is not met. Any other item type returns false.
        /// </summary>
        private bool GetAreAllRequirementsMet(BattleRestrictions restrictions)
        {
            switch (ItemType)
            {
                case EligibilityItemType.Minifig:
                    return Rank >= restrictions.RequiredMinifigRank;

                case EligibilityItemType.Set:
                    return Rank >= restrictions.RequiredSetRank;
            }

            return false;
        }
    }
}
