/*
 * Empty text field subclass; EmptyNotification holds one as DescriptionTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class NotificationDescriptionTextField : SwfTextfield {}
}
