/*
 * Adds a purchase counter to store tiles. After the base setup, it shows a remaining-charges badge
 * while charges are left and an exhausted badge at zero, both reading "remaining/max". It returns
 * early when the data or either badge is missing, so tile types without those badges skip it.
 */
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;

using SwfInterface;

using System.Linq;

using UserInterface;

namespace Game.Components.UI.Menus.Shop
{
    public class LimitedPurchasesController : ModifiableController
    {
        public LimitedPurchasesController(StoreItemData data, ShopItemController.ItemType type) : 
            base(data, type)
        { 
        }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);
            if (Data == null || Target.ChargesRemaining == null 
                || Target.ChargesExhausted == null) return;

            Target.ChargesRemaining.Visible = Data.Remaining > 0;
            Target.ChargesExhausted.Visible = Data.Remaining == 0;
            // A negative Remaining shows neither badge and leaves their text unset. Zero fills the
            // exhausted badge, for example "0/3".
            if (Data.Remaining >= 0)
            {
                var localizedText = string.Format("{0}/{1}", Data.Remaining, Data.Max);

                Target.ChargesRemaining.TF.IsLocalized = false;
                Target.ChargesExhausted.TF.IsLocalized = false;
                Target.ChargesRemaining.TF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Top;
                Target.ChargesExhausted.TF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Top;
                Target.ChargesRemaining.TF.SetText(localizedText);
                Target.ChargesExhausted.TF.SetText(localizedText);
            }
        }
    }
}
