/*
 * Sets up a two-by-two tile after the limited-purchase counter. It sets the title and wires the
 * two-by-two buy button to this item.
 */
using SwfInterface;


namespace Game.Components.UI.Menus.Shop
{
    public class TwoByTwoUpController : LimitedPurchasesController
    {
        public TwoByTwoUpController(StoreItemData data) : 
            base(data, ItemType.TwoByTwoUp)
        {
        }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);

            SetTitle(Data.Title, false);
            SetupButton(Target.TwoByTwoUpBtn);
        }
    }
}
