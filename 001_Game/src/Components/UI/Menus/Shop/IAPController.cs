/*
 * Sets up a gem purchase tile and disables its button once the slot was bought. In a category
 * promo, the description shows the new quantity above the old one struck out, or only the quantity
 * when there is no old one. Otherwise, it may show a bonus percentage comparing this item's gems
 * per price with the visible store item whose ratio is lowest. Tags and bonus text are hidden for
 * age-restricted players.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using Common;
using SwfInterface;
using lannelia;

using System.Linq;

namespace Game.Components.UI.Menus.Shop
{
    public class IAPController : LimitedPurchasesController
    {
        public IAPController(StoreItemData data) :
            base(data, ItemType.IAP)
        {
        }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);

            SetTitle(Data.Title, false);

            SetupButton(Target.TwoUpBtn);

            SetTags();

            Target.InfoBtn.Visible = false;
            Target.TwoUpBtn.Disabled = StoreManagerComponent.Instance.HasBeenPurchased(Data.Category, Data.Slot);

            Target.TwoUpBundlePlaceholder.SwapImage(Data.ImageURI);

            Target.IAPDescription.GemsTF.SetText(Localization.ENTRY.STORE_GEMS);
            if (isCategoryPromo)
            {
                Target.IAPDescription.BonusTF.Visible = false;

                // An old quantity above zero marks the promo as a bonus over the regular amount.
                // Zero or less shows only the current quantity.
                var oldQuantity = Data.ItemQuantities.FirstOrDefault().OldQuantity;
                if (oldQuantity > 0)
                {
                    Target.IAPDescription.BonusAmountTF.Visible = true;
                    Target.IAPDescription.DiscountCrossOut.Visible = true;

                    Target.IAPDescription.BonusAmountTF.SetText(Data.ItemQuantities.FirstOrDefault().Quantity);
                    Target.IAPDescription.AmountTF.SetText(Data.ItemQuantities.FirstOrDefault().OldQuantity);
                    Target.IAPDescription.AmountTF.TextColor = 0xC8C8E1;

                    // Centres the new amount over the old field: a field at X 100 and 80 wide,
                    // with 40-wide text, gives 100 + 40 - 20 = 120.
                    Target.IAPDescription.BonusAmountTF.X = Target.IAPDescription.AmountTF.X + Target.IAPDescription.AmountTF.Width / 2 - Target.IAPDescription.BonusAmountTF.TextWidth / 2;
                    // Places the cross-out 5 before the text's left edge, treating the text as
                    // right-aligned within the field. It is 10 wider than the text, so it
                    // overhangs by 5 on each side.
                    Target.IAPDescription.DiscountCrossOut.X = Target.IAPDescription.AmountTF.X
                        + Target.IAPDescription.AmountTF.Width
                        - Target.IAPDescription.AmountTF.TextWidth - 5f;
                    Target.IAPDescription.DiscountCrossOut.Width = Target.IAPDescription.AmountTF.TextWidth + 10f;
                }
                else
                {
                    Target.IAPDescription.BonusAmountTF.Visible = false;
                    Target.IAPDescription.DiscountCrossOut.Visible = false;

                    Target.IAPDescription.AmountTF.SetText(Data.ItemQuantities.FirstOrDefault().Quantity);
                    Target.IAPDescription.AmountTF.TextColor = 0xFFFFFF;
                }
            }
            else
            {
                var profileFields = PlayerProfile.Instance?.ProfileFieldsData;
                if (profileFields != null && !profileFields.IsPlayerAgeRestricted())
                {
                    // First throws when no visible item has a positive quantity. The ratio divides
                    // by the price of the first billing method.
                    var bestItem = StoreManagerComponent.Instance.GetAvailableOnlineItems()
                        .Where(item => !item.hidden && item.quantity > 0)
                        .OrderBy(item => item.quantity / item.billing_methods[0].price)
                        .First();
                    var bestValue = bestItem.quantity / bestItem.billing_methods[0].price;
                    float iapValue = (float)Data.ItemQuantities.FirstOrDefault().Quantity / (float)Data.Cost;
                    // The bonus shows only on an item other than the lowest-ratio one, and only
                    // when its gems per price beat that item's.
                    Target.IAPDescription.BonusTF.Visible = bestItem.entry_id != Data.StoreId && iapValue > bestValue;
                    if (Target.IAPDescription.BonusTF.Visible)
                    {
                        // Scales the ratio to a percentage, rounds it with GameMath, and subtracts
                        // 100: a ratio of 12 against 10 gives 120 - 100 = 20.
                        var bonusMultiplier = GameMath.RoundToSignificant((100f * (float)(iapValue / bestValue)), 3, 10) - 100;
                        Target.IAPDescription.BonusTF.SetText(Localization.ENTRY.STORE_N_BONUS, bonusMultiplier);
                    }
                }
                else
                {
                    Target.IAPDescription.BonusTF.Visible = false;
                }

                Target.IAPDescription.BonusAmountTF.Visible = false;
                Target.IAPDescription.DiscountCrossOut.Visible = false;
                Target.IAPDescription.AmountTF.SetText(Data.ItemQuantities.FirstOrDefault().Quantity);
                Target.IAPDescription.AmountTF.TextColor = 0xFFFFFF;
            }
        }

        void SetTags()
        {
            if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
            {
                Target.Tag.Visible = false;
            }
            else 
            { 
                string tag = Data.SubCategories.Where(c => c.Contains("store_")).FirstOrDefault();
                Target.Tag.Visible = !string.IsNullOrEmpty(tag);
                if (Target.Tag.Visible)
                {
                    switch (tag)
                    {
                        case "store_popular":
                            Target.Tag.TF.SetText(Localization.ENTRY.STORE_MOST_POPULAR);
                            break;
                        case "store_best":
                            Target.Tag.TF.SetText(Localization.ENTRY.STORE_BEST_VALUE);
                            break;
                    }
                }
            }
        }
    }
}
