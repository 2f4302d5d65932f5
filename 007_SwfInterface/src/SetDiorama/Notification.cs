/*
 * Notification clip, tied to the SetDioramaHud SWF, whose only member is TF of this namespace's
 * type.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class Notification : SwfNotificationClip
    {
        public NotificationTextField TF;
    }
}
