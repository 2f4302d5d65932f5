/*
 * Sets up a slim two-up tile without a purchase counter. It sets the title, wires the buy button,
 * disables the button once the slot was purchased, and shows the description aligned to the top.
 */
using SwfInterface;

namespace Game.Components.UI.Menus.Shop
{
    public class TwoUpSlimController : ShopItemController
    {
        public TwoUpSlimController(StoreItemData data) : 
            base(data, ItemType.TwoUpSlim)
        {
        }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);

            SetTitle(Data.Title, false);
            SetupButton(Target.TwoUpSlimBtn);

            Target.TwoUpSlimBtn.Disabled = 
                StoreManagerComponent.Instance.HasBeenPurchased(Data.Category, Data.Slot);

            Target.TwoUpDescTF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Top;
            Target.TwoUpDescTF.SetText(Data.Description);
        }
    }
}
