/*
 * A registered component type that holds a FreemiumBarController through its generic base class
 * and adds no members of its own.
 */
using Ixtarex.Engine;

namespace Game.Components.UI
{
    [Component("UI/Persistent/FreemiumBarControllerComponent", false)]
    public class FreemiumBarControllerComponent : UIControllerHolderComponent<FreemiumBarController>
    {
    }
}
