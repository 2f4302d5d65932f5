/*
 * Empty text field subclass with no attribute; BottomBar holds one as PowerCountTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class PowerCountTextField : SwfTextfield {}
}
