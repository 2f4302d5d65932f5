/*
 * Simple button, tied to the ShelfBottomBar SWF, whose only member is a Notification.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    [SwfAsset("Flash/ShelfBottomBar.swf")]
    public class ChatButton : SwfButtonSimple
    {
        public Notification Notification;
    }
}
