/*
 * Empty text field subclass in the Activities namespace, with no SwfAsset attribute.
 */
using UserInterface;

namespace SwfInterface.Activities
{
    public class BottomButtonTextField : SwfTextfield {}
}
