/*
 * Simple button exposing a Notification and a ButtonTextField, both from this namespace.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    public class MinifigsButton : SwfButtonSimple
    {
        public Notification Notification;
        public ButtonTextField TF;
    }
}
