/*
 * A three-up controller for resource packs that also writes the first entry's quantity into the
 * resource amount field.
 */
using System.Linq;

namespace Game.Components.UI.Menus.Shop
{
    public class ResourcePackController : ThreeUpController
    {
        public ResourcePackController(StoreItemData data) : base(data, ItemType.Resources) {}

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);
            // Only the first quantity is shown, so a pack with several entries displays just the
            // first one's amount.
            Target.ResourceAmount.TF.SetText(Data.ItemQuantities.FirstOrDefault().Quantity);
        }
    }
}
