/*
 * Controller that exposes a view and is handed one through OnViewCreated.
 */
using UserInterface;

namespace Game.Components.UI
{
    public interface IUIController
    {
        IUIView View { get; }

        void OnViewCreated( IUIView view );
    }
}
