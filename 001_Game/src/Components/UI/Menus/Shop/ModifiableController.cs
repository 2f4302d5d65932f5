/*
 * Shows the sale badge and the struck-through original price for a shop item, on top of the base
 * item setup. After the base Setup picks the frame, the badge shows either a percentage discount,
 * worked out from Cost against OldCost, or a percentage quantity bonus, worked out from the first
 * ItemQuantities entry. The old price is then drawn with a cross-out line sized to its text.
 */
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;

namespace Game.Components.UI.Menus.Shop
{
    public class ModifiableController : ShopItemController
    {
        public string SalePrefix { get; set; } = "$";
        public string SaleSuffix { get; set; } = "%";

        public ModifiableController(StoreItemData data, ItemType type)
            : base(data, type)
        {
        }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);

            if (Data == null || Target.Sale == null)
                return;

            Target.Sale.Visible = Data.IsPromo;
            if (Target.Sale.Visible)
            {
                string text = string.Empty;
                string price = string.Empty;
                Target.Sale.SaleAmountTF.IsLocalized = false;
                // A nonzero old cost takes priority, so a promo with both a price cut and a bonus
                // shows only the discount.
                if (Data.OldCost > 0)
                {
                    text = Localization.ENTRY.SHOP_SALE;
                    // value is the rounded price ratio as a whole percentage; for a rounded ratio
                    // of 0.75 it is 75, so the label reads "-25" followed by SaleSuffix.
                    int value = (int)(Ixtarex.Engine.GameMath.RoundToSignificant(Data.Cost / Data.OldCost, 2) * 100);
                    price = string.Format("-{0}{1}", 100 - value, SaleSuffix);
                }
                else if (Data.ItemQuantities.FirstOrDefault().OldQuantity != null && Data.ItemQuantities.FirstOrDefault().OldQuantity > 0)
                {
                    // Display bonus
                    text = Localization.ENTRY.SHOP_BONUS;
                    // Same idea for quantities: a rounded ratio minus one of 0.5 gives "+50" plus
                    // SaleSuffix. When neither branch matches, both texts are set empty.
                    price = string.Format("+{0}{1}", Ixtarex.Engine.GameMath.RoundToSignificant(Data.ItemQuantities.FirstOrDefault().Quantity / Data.ItemQuantities.FirstOrDefault().OldQuantity.Value - 1, 2) * 100, SaleSuffix);
                }
                
                Target.Sale.TypeTF.SetText(text);
                Target.Sale.SaleAmountTF.SetText(price);
            }

            TrySetupDiscountText();
        }

        private void TrySetupDiscountText()
        {
            if (Target.DiscountedTF == null || Target.DiscountCrossOut == null)
                return;

            bool show = true;

            ProfileFields fields = PlayerProfile.Instance?.ProfileFieldsData;
            string countryCode = OnlineLibsUtilsSystemExt.GetCountryCodeWithCoppaOverride(OizysManager.GetSystem<lannelia.OnlineLibsUtilsSystem>());
            // The old price is hidden in three cases: for age-restricted players whose country
            // code is "IT", when there is no old cost, and when the current cost is higher than
            // the old one.
            if (fields.IsPlayerAgeRestricted() && countryCode == "IT")
            {
                show = false;
            }
            else if (Data.OldCost == 0)
            {
                show = false;
            }
            else if (Data.Cost > Data.OldCost)
            {
                show = false;
            }

            Target.DiscountedTF.Visible = Target.DiscountCrossOut.Visible = show;
            if (show)
            {
                Target.DiscountedTF.SetText(string.IsNullOrEmpty(Data.OldCostAlt) ? Data.OldCost.ToString() : Data.OldCostAlt);
                // The line is 10 wider than the text and centred on the text field: a 100-wide
                // field with 60-wide text gives a 70-wide line at the field's X plus 15.
                Target.DiscountCrossOut.Width = Target.DiscountedTF.TextWidth + 10;
                Target.DiscountCrossOut.X = Target.DiscountedTF.X + (Target.DiscountedTF.Width - Target.DiscountCrossOut.Width) / 2f;
                // Both pieces are for display only and take no pointer input.
                Target.DiscountedTF.MouseChildren = Target.DiscountedTF.MouseEnabled =
                Target.DiscountCrossOut.MouseChildren = Target.DiscountCrossOut.MouseEnabled = false;
            }
        }
    }
}
