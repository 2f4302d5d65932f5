/*
 * Empty text field subclass with no attribute; IndividualPower holds one as CostTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class IndividualPowerTextField : SwfTextfield {}
}
