/*
 * Simple button exposing a Notification and a text field; the HUD view holds one as ActivitiesBtn.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    public class ActivitiesButton : SwfButtonSimple
    {
        public Notification Notification;
        public ActivitiesButtonTextField TF;
    }
}
