/*
 * Empty text field subclass; MinifigsButton and SetsButton each hold one as TF.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    public class ButtonTextField : SwfTextfield {}
}
