/*
 * Sets up a two-up bundle tile after the limited-purchase counter. It sets the title, buy button
 * and image, and disables the button once no charges remain.
 */
using SwfInterface;


namespace Game.Components.UI.Menus.Shop
{
    public class TwoUpController : LimitedPurchasesController
    {
        public TwoUpController(StoreItemData data) : 
            base(data, ItemType.TwoUp)
        {
        }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);

            SetTitle(Data.Title, false);
            SetupButton(Target.TwoUpBtn);
            Target.TwoUpBtn.Disabled = Data.Remaining == 0;
            Target.TwoUpBundlePlaceholder.SwapImage(Data.ImageURI);
        }
    }
}
