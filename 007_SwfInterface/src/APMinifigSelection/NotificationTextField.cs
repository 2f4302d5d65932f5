/*
 * Empty text field subclass; EmptyNotification holds one as TitleTF.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class NotificationTextField : SwfTextfield {}
}
