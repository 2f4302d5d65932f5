/*
 * Builds a pane that ignores mouse input and is added to its layer on construction. SetData fills
 * it with a store type's image and "unavailable" text, and Resize centres it on the anchor
 * ItemPane.
 */
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface.Shop;
using UserInterface;

namespace Game.Components.UI.Menus.Shop
{
    using Utils;
    public class ShopUnavailablePaneController : ShopViewControllerBase
    {
        public UnavailablePane Target => View as UnavailablePane;
        ItemPane mAnchorTarget;

        public ShopUnavailablePaneController(ItemPane anchorTarget)
        {
            UnavailablePane target = new UnavailablePane();
            target.MouseEnabled = false;
            target.MouseChildren = false;
            View = target;

            mAnchorTarget = anchorTarget;

            UIRootNode.Instance.AddToLayer(Layer, Target, -1);
        }

        public void SetData(StoreType type, bool visible)
        {
            StoreData data = StoreManagerComponent.Instance.GetStoreDataByType(type);
            // With no store data, the previous image and text remain and only the alpha changes.
            if (data != null)
            {
                Target.Placeholder.SwapImage(data.StoreImage, UserInterface.UIUtils.MovieClipScaleMode.ConstrainAll);
                Target.TF.SetText(data.UnavailableLoc);
            }

            // Hidden through alpha, which leaves View.Visible for SetVisible to control.
            View.Alpha = visible ? 1.0f : 0.0f;
        }

        public override void Resize()
        {
            // Centres on the anchor. For example, X 100 and width 600 give 400.
            Target.X = mAnchorTarget.X + mAnchorTarget.Width / 2.0f;
            Target.Y = mAnchorTarget.Y + mAnchorTarget.Height / 2.0f;
        }
    }
}
