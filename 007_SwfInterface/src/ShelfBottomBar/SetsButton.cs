/*
 * Simple button exposing a Notification and a ButtonTextField; the HUD view holds it as SetsBtn.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    public class SetsButton : SwfButtonSimple
    {
        public Notification Notification;
        public ButtonTextField TF;
    }
}
