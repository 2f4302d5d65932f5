/*
 * Sets up a one-up tile after the limited-purchase counter. It sets the title and wires the one-up
 * buy button to this item.
 */
using SwfInterface;


namespace Game.Components.UI.Menus.Shop
{
    public class OneUpController : LimitedPurchasesController
    {
        public OneUpController(StoreItemData data) : 
            base(data, ItemType.OneUp)
        {
        }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);

            SetTitle(Data.Title, false);
            SetupButton(Target.OneUpBtn);
        }
    }
}
