/*
 * Empty text field, separate from APMinifigSelection.SetTitleTextField; held as SetTitle.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class SetTitleTextField : SwfTextfield {}
}
