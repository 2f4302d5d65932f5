/*
 * Empty text field; both SetPlacement button containers hold one as ButtonText.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class ButtonTextField : SwfTextfield {}
}
