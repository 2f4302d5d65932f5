/*
 * Shared setup for the three-up item layout. After the base setup it rewires the info button, then
 * sets the title, the buy button and the image from Data. Subclasses add their own fields
 * afterwards.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;

namespace Game.Components.UI.Menus.Shop
{
    public abstract class ThreeUpController : ShopItemController
    {
        public ThreeUpController(StoreItemData data, ItemType type) : base(data, type) { }

        internal override void Setup(bool isCategoryPromo)
        {
            base.Setup(isCategoryPromo);
            // Clearing listeners first keeps repeated Setup calls from stacking OnInfo handlers.
            Target.InfoBtn.ClearListeners();
            Target.InfoBtn.ButtonTap += OnInfo;

            SetTitle(Data.Title, false);
            SetupButton(Target.ThreeUpBtn);

            Target.ThreeUpPlaceholder.SwapImage(Data.ImageURI, UIUtils.MovieClipScaleMode.ConstrainAll);
        }
    }
}
