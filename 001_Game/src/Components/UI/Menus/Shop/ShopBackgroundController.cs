/*
 * Provides the shop's full-screen backer on the background layer and a tiled awning strip on the
 * over-HUD layer. Resize rebuilds the awning at the current scaled width and 100 high, then
 * stretches the backer to the screen, pinning both to the top-left. Visibility changes and cleanup
 * also cover the awning.
 */
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Common;
using SwfInterface;
using SwfInterface.Shop;
using UserInterface;

using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace Game.Components.UI.Menus.Shop
{
    public class ShopBackgroundController : ShopViewControllerBase
    {
        public SwfMovieClip Awning { get; private set; }
        public FullBackerNineSlice Target => View as FullBackerNineSlice;

        public ShopBackgroundController()
        {
            Layer = UILayer.Background;

            View = new FullBackerNineSlice();
            UIRootNode.Instance.AddToLayer(Layer, View);
        }

        public override void Resize()
        {
            base.Resize();

            var rect = UIRootNode.Instance.ScaledBounds;

            // Removes the old awning before making a new one, so each resize leaves a single strip
            // on the layer.
            UIRootNode.Instance.RemoveFromLayer(UILayer.OverHud, Awning);
            Awning = new TileClip(typeof(AwningTile), new Rectangle(0f, 0f, rect.Width, 100f));
            Awning.Anchor(HorizontalAnchor.Left, 0f);
            Awning.Anchor(VerticalAnchor.Top, 0f);
            UIRootNode.Instance.AddToLayer(UILayer.OverHud, Awning);

            Target.Resize(rect.Width, rect.Height);
            Target.Anchor(HorizontalAnchor.Left, 0f);
            Target.Anchor(VerticalAnchor.Top, 0f);
        }

        public override void SetVisible(bool visible)
        {
            // The null check is needed because the awning exists only after the first Resize.
            if (Awning != null)
                Awning.Visible = visible;
            base.SetVisible(visible);
        }

        public override void CleanUp()
        {
            UIRootNode.Instance?.RemoveFromLayer(UILayer.OverHud, Awning);
            base.CleanUp();
        }
    }
}
