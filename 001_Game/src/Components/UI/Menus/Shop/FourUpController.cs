/*
 * Sets up a four-up shop tile for a collectible. It titles the tile, shows the item clip with the
 * first listed quantity, disables the buy button once the slot was purchased, and opens a
 * description popup when the item is tapped. When the store id matches a minifig or set with a
 * shard requirement, it also shows the owned count against that requirement and centres the line
 * in the backer.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;

using Common;

using System.Linq;

using SwfInterface;

namespace Game.Components.UI.Menus.Shop
{
    public class FourUpController : ShopItemController
    {
        public FourUpController(StoreItemData data) : 
            base(data, ItemType.FourUp)
        {
        }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);

            // Removing before adding keeps repeated Setup calls from stacking handlers, so one tap
            // opens one popup.
            Target.Item.TouchTap -= OnItemTap;
            Target.Item.TouchTap += OnItemTap;

            Target.InfoBtn.Visible = false;

            SetTitle(Data.Title, true);
            SetupButton(Target.FourUpBtn);
            Target.FourUpBtn.Disabled = StoreManagerComponent.Instance.HasBeenPurchased(Data.Category, Data.Slot);
            Target.FourUpTimerBacker.Visible = Target.FourUpBtn.Disabled;

            CollectibleClipUtils.SwapCollectibleClipWithAmount(Target.Item, Data.StoreId, Data.ItemQuantities.FirstOrDefault().Quantity);

            int shardRequirement = 0;
            // Minifigs are checked first, so an id found in both lists uses the minifig
            // requirement. An id found in neither keeps zero, which hides the progress row.
            if (GameDatabase.Instance.TryGetAllMinifigItems().FirstOrDefault(minifig => minifig.StoreId == Data.StoreId) != null)
            {
                shardRequirement = (int)MinifigManagerComponent.Instance.GetShardRequirement(Data.StoreId);
            }
            else if (GameDatabase.Instance.TryGetAllSetItems().FirstOrDefault(set => set.StoreId == Data.StoreId) != null)
            {
                shardRequirement = (int)LegoSetManagerComponent.Instance.GetShardRequirement(Data.StoreId);
            }

            Target.YouOwnTF.Visible = 
                Target.AmountBar.Visible = shardRequirement > 0;

            if (shardRequirement > 0)
            {
                Target.YouOwnTF.SetText(Localization.ENTRY.YOU_OWN);
                long quantity = (int)PlayerProfile.Instance.InventoryData.ItemCount(Data.StoreId);
                MinifigUIUtils.SetShardProgress(quantity, shardRequirement, Target.AmountBar.Bar, Target.AmountBar.TF,
                                                       Target.AmountBar.Bar.Complete, Target.AmountBar.Bar.Fill);

                float width = Target.AmountBar.Width 
                                    + Target.YouOwnTF.RawTextField.TextWidth;

                // Centres the visible text plus the bar within the backer. It then shifts left by
                // the field's unused width, so the text rather than the field box starts the
                // group.
                Target.YouOwnTF.X = (Backer.Width - width) / 2 - (Target.YouOwnTF.Width - Target.YouOwnTF.RawTextField.TextWidth);
                Target.AmountBar.X = Target.YouOwnTF.X + Target.YouOwnTF.Width;
            }
        }

        private void OnItemTap(object sender, TouchEventArgs touchEvent)
        {
            var popupController = new ItemDescriptionPopupController(Data.StoreId);
            popupController.PushQueued();
        }
    }
}
