using System.Linq;

namespace Game.Components.UI.Data
{
    /// <summary>
    /// Provides UI/UX ready data for a minifigure, bother unlocked and locked.
    /// Contains no logic or updates any data state.
    /// </summary>
    public class SelectionMinifigUIData : MinifigUIData
    {
        /// <summary>
        /// Tied to the MinifigItem. Used as a lookup for that more static data.
        /// </summary>
        public string Template { get; protected set; }
        /// <summary>
        /// Synergy from Minifig filters
        /// </summary>
        public int Synergy { get; protected set; }

        /// <summary>
        /// RefreshData runs from the MinifigUIData constructor before this body, with StoreId
        /// already set.
        /// </summary>
        public SelectionMinifigUIData(string storeId) : base(storeId)
        {
        }

        /// <summary>
        /// Refresh all of the specific data managed by this UI class
        /// </summary>
        public override void RefreshData()
        {
            GameDatabase gameDatabase = GameDatabase.Instance;
            MinifigManagerComponent mfManager = MinifigManagerComponent.Instance;

            // Template is null when the database has no item for this id.
            Template = gameDatabase.TryGetMinifigItem(StoreId)?.Template;

            Synergy = 0;

            MinifigData memberData = mfManager.GetUnlockedMinifigByStoreId(StoreId);

            // Copies the player's growth before the base refresh, so Power is computed from the
            // player's own values.
            if (memberData != null)
            {
                Growth = new MinifigGrowth(memberData.Growth);
            }
            base.RefreshData();
        }

        /// <summary>
        /// May be used by derived classes to refresh the LocNameId on new data points
        /// </summary>
        protected override void RefreshLocNameId(MinifigItem item)
        {
            // Selection screens show the full name rather than the short name.
            LocNameId = item.MinifigNameLoc;
        }
    }
}
