/*
 * Registers the bottom bar controller as a shelf UI component and adds no behaviour of its own.
 */
using Ixtarex.Engine;

namespace Game.Components.UI
{
    [Component("UI/Shelf/", false)]
    public class BottomBarControllerComponent : UIControllerHolderComponent<BottomBarController>
    {
        
    }
}
