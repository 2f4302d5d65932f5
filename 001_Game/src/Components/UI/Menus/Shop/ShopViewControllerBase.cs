/*
 * A base for shop view controllers. Subclasses assign View, and the base toggles its visibility
 * and removes it from Layer, Menu by default, on CleanUp.
 */
using Ixtarex.Engine.UI.Controls;
using UserInterface;

namespace Game.Components.UI.Menus.Shop
{
    public class ShopViewControllerBase
    {
        public Control View { get; protected set; }

        public UILayer Layer { get; protected set; } = UILayer.Menu;

        public virtual void Resize() { }

        public virtual void SetVisible(bool visible)
        {
            if (View != null) View.Visible = visible;
        }

        public virtual void CleanUp()
        {
            UIRootNode.Instance?.RemoveFromLayer(Layer, View);
        }
    }
}
