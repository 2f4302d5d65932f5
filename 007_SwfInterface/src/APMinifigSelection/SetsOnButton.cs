/*
 * Empty simple button subclass; SetsCheckBox holds one as On.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class SetsOnButton : SwfButtonSimple {}
}
