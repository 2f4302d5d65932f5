/*
 * Notification clip subclass that exposes a title text field and a description text field as typed
 * fields.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class EmptyNotification : SwfNotificationClip
    {
        public NotificationTextField TitleTF;
        public NotificationDescriptionTextField DescriptionTF;
    }
}
