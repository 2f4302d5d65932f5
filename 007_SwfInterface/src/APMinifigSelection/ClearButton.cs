/*
 * Empty simple button subclass with no attribute; BottomBar holds one as ClearBtn.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class ClearButton : SwfButtonSimple {}
}
