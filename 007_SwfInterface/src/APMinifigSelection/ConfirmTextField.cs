/*
 * Empty text field subclass with no attribute; ConfirmButton holds one as LeftTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class ConfirmTextField : SwfTextfield {}
}
