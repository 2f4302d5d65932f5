/*
 * Empty text field subclass, separate from the same-named classes in other namespaces.
 */
using UserInterface;

namespace SwfInterface.Activities
{
    public class NotificationTextField : SwfTextfield {}
}
