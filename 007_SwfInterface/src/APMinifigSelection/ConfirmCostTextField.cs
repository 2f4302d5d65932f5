/*
 * Empty text field subclass with no attribute; ConfirmButton holds one as CostTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class ConfirmCostTextField : SwfTextfield {}
}
