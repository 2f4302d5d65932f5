/*
 * Empty text field subclass; SwfSetPlacementHudView holds one as New.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class NewTextField : SwfTextfield {}
}
