/*
 * Empty text field subclass; this namespace's Notification holds one as TF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class NotificationPipTextField : SwfTextfield {}
}
