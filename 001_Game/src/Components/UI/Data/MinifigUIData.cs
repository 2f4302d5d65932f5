using Game;
using Game.Components.UI.Data;

namespace Game.Components.UI.Data
{
    /// <summary>
    /// Provides UI/UX ready data for a minifigure.
    /// Contains no logic or updates any data state.
    /// </summary>
    public class MinifigUIData : CollectionUIData
    {
        // Accessors
        /// <summary>
        /// The Store id for the minifig
        /// </summary>        
        public override string StoreId 
        {
            // StoreId is stored in Growth, so replacing Growth would lose it unless the Growth
            // setter carries it over.
            get
            {
                return Growth.StoreId;
            } 

            protected set
            {
                Growth.StoreId = value;
            }
        }
        /// <summary>
        /// Tied to the MinifigItem. Used as a lookup for that more static data.
        /// </summary>
        public override string ImageId { get; protected set; } = string.Empty;
        /// <summary>
        /// The local id for the minifig's name
        /// </summary>
        public override string LocNameId { get; protected set; } = string.Empty;
        /// <summary>
        /// Pull rank from MinifigGrowth Data. Updates power when set.
        /// </summary>
        public override int Rank { get { return IsLocked ? 0 : Growth.Rank; } set { Growth.Rank = value; RefreshPower(); } }
        /// <summary>
        /// Is this minifig locked?
        /// </summary>
        public bool IsLocked { get; protected set; } = false;
        /// <summary>
        /// The level of this minifigure in the player's collection
        /// </summary>
        public int Level { get { return Growth.Level; } set { Growth.Level = value; RefreshPower(); } }
        /// <summary>
        /// The gear level of this minifigure in the player's collection
        /// </summary>
        public int GearLevel { get { return Growth.Gear.Level; } set { Growth.Gear.Level = value; RefreshPower(); } }
        /// <summary>
        /// The power level of this minifigure in the player's collection
        /// </summary>
        public int Power { get; protected set; } = 0;
        /// <summary>
        /// Resolves MinifigGrowth data - maintaining StoreId through changes.
        /// </summary>
        public MinifigGrowth Growth 
        { 
            get
            {
                return mGrowth;
            }
            
            // Keeps the previous StoreId if the new growth has none, so RefreshPower can still
            // find its calculator.
            set
            {
                string memberOverwrite = StoreId;
                mGrowth = value;
                if (string.IsNullOrEmpty(StoreId))
                {
                    mGrowth.StoreId = memberOverwrite;
                }
                RefreshPower();
            }
        }

        // Class members
        protected MinifigGrowth mGrowth = new MinifigGrowth();

        /// <summary>
        /// StoreId is set before RefreshData, because the lookups and the power calculation depend
        /// on it.
        /// </summary>
        public MinifigUIData(string storeId)
        {
            StoreId = storeId;
            RefreshData();
        }

        /// <summary>
        /// Refresh all of the specific data managed by this UI class
        /// </summary>
        public override void RefreshData()
        {
            MinifigItem item = GameDatabase.Instance?.TryGetMinifigItem(StoreId);
            Common.LogUtils.Assert(item != null, $"Cannot find valid minifig item with id {StoreId}");
            if (item != null)
            {
                RefreshImageId(item);
                RefreshLocNameId(item);
            }

            RefreshPower();
        }

        /// <summary>
        /// May be used by derived classes to refresh the ImageId on new data points
        /// </summary>
        protected virtual void RefreshImageId(MinifigItem item)
        {
            ImageId = item.GetFullBustImagePath();
        }

        /// <summary>
        /// May be used by derived classes to refresh the LocNameId on new data points
        /// </summary>
        protected virtual void RefreshLocNameId(MinifigItem item)
        {
            LocNameId = item.MinifigNameShortLoc;
        }

        /// <summary>
        /// May be used by derived classes to refresh the Power on new data points
        /// </summary>
        protected virtual void RefreshPower()
        {
            // With an empty StoreId, Power keeps its last value.
            if (!string.IsNullOrEmpty(StoreId))
            {
                var calc = GameDatabase.Instance?.GetMinifigAttributesCalculator(StoreId);
                Common.LogUtils.Assert(calc != null, $"Cannot find valid attributes calculator for id {StoreId}");
                if (calc != null)
                {
                    Power = calc.GetPowerLevel(Growth);
                }
            }
        }

        /// <summary>
        /// The cast throws for an object of another type instead of returning false. Equality
        /// compares StoreId, level, rank and gear level only.
        /// </summary>
        public override bool Equals(object itemOther)
        {
            MinifigUIData otherData = (MinifigUIData)itemOther;
            if (otherData == null)
            {
                return false;
            }
            return StoreId == otherData.StoreId && Level == otherData.Level && Rank == otherData.Rank && GearLevel == otherData.GearLevel;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }        
    }
}
