/*
 * Empty simple button subclass; MinifigsCheckBox holds one as Off.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class MinifigsOffButton : SwfButtonSimple {}
}
