/*
 * Empty text field subclass with no attribute; BottomBar holds one as TeamPowerTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class TeamPowerTextField : SwfTextfield {}
}
