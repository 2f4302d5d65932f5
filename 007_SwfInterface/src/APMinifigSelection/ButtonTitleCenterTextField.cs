/*
 * Empty text field subclass with no SwfAsset attribute; ConfirmButton holds one as CenterTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class ButtonTitleCenterTextField : SwfTextfield {}
}
