/*
 * Empty text field subclass; FlyoutInfoContainer holds one as InfoTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class FlyoutInfoTextField : SwfTextfield {}
}
