/*
 * Notification clip subclass whose only member is TF, a NotificationPipTextField.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class Notification : SwfNotificationClip
    {
        public NotificationPipTextField TF;
    }
}
