/*
 * Empty text field subclass; FlyoutTitleContainer holds one as TitleTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class FlyoutTitleTextField : SwfTextfield {}
}
