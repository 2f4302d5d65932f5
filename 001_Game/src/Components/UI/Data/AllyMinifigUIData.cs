using System.Linq;

namespace Game.Components.UI.Data
{
    /// <summary>
    /// Provides UI/UX ready data for an ally minifigure.
    /// Contains no logic or updates any data state.
    /// </summary>
    public class AllyMinifigUIData : SelectionMinifigUIData
    {
        /// <summary>
        /// The base constructor calls RefreshData, so the ally growth is filled in during
        /// construction.
        /// </summary>
        public AllyMinifigUIData(string storeId) : base(storeId)
        {

        }

        /// <summary>
        /// Refresh all of the specific data managed by this UI class
        /// </summary>
        public override void RefreshData()
        {
            GameDatabase gameDatabase = GameDatabase.Instance;
            MinifigManagerComponent mfManager = MinifigManagerComponent.Instance;

            MinifigItem item = gameDatabase.TryGetMinifigItem(StoreId);
            if (item != null)
            {
                Template = item.Template;

                RefreshImageId(item);
                RefreshLocNameId(item);
            }

            ActionPhaseDataManager ap = ActionPhaseDataManager.Instance;

            // Growth is copied from the first ally of the current battle; without an ally an error
            // is logged and Growth keeps its default values.
            if (ap.CurrentBattle.GetAllies() != null)
            {
                Growth = new MinifigGrowth(ap.CurrentBattle.GetAllies().AllyMinifigInfo.First().ToData().Growth);
            }
            else
            {
                Common.LogUtils.Error("Trying to assign an ally minifigure to a battle where no Ally exists.");
            }

            RefreshPower();
        }
    }
}
