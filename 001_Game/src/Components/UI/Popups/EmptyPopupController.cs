/*
 * Pairs a popup controller whose view setup does nothing with a view that adds nothing to the base
 * popup view.
 */
using UserInterface;

namespace Game.Components.UI.Popups
{
    [AssociatedView(typeof(EmptyPopupView))]
    public class EmptyPopupController : PopupController
    {
        protected override void OnSetupView(IUIView view)
        {
            
        }
    }

    public class EmptyPopupView : PopupView
    {
        public EmptyPopupView() : base()
        {

        }
    }
}
