using System.Linq;

namespace Game.Components.UI.Data
{
    /// <summary>
    /// Overrides data set when updated only for guild purposes
    /// </summary>
    public class GuildMinifigUIData : CollectionMinifigUIData
    {
        /// <summary>
        /// Name of the player whose guild minifig this represents
        /// </summary>
        public string PlayerName { get; private set; }

        /// <summary>
        /// PlayerName is assigned after the base constructors have already refreshed, while it is
        /// still null.
        /// </summary>
        public GuildMinifigUIData(string storeId, string playerName = "") : base(storeId)
        {
            PlayerName = playerName;
        }

        /// <summary>
        /// Sets the data that is specific to the collection screen
        /// </summary>
        protected override void SetPlayerCollectionData()
        {
            GameDatabase gameDatabase = GameDatabase.Instance;
            // The player's collection data is used only when the name matches the local profile;
            // otherwise only static tags are set.
            if (PlayerProfile.Instance?.ProfileFieldsData.FormattedName == PlayerName)
            {
                base.SetPlayerCollectionData();
            }
            else
            {
                MinifigItem minifigItem = gameDatabase?.TryGetMinifigItem(StoreId);
                Tags = minifigItem?.Tags.ToList() ?? Tags;
            }
        }
    }
}
