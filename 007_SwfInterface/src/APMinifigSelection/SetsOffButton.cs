/*
 * Empty simple button subclass; SetsCheckBox holds one as Off.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class SetsOffButton : SwfButtonSimple {}
}
