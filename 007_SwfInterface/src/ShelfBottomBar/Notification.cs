/*
 * Notification clip subclass whose only member is TF, this namespace's NotificationTextField.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    public class Notification : SwfNotificationClip
    {
        public NotificationTextField TF;
    }
}
