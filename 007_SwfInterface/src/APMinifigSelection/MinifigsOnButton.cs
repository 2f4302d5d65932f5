/*
 * Empty simple button subclass; MinifigsCheckBox holds one as On.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class MinifigsOnButton : SwfButtonSimple {}
}
