/*
 * Checkbox subclass exposing a Notification, from this namespace, plus On and Off buttons as typed
 * fields.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class SetsCheckBox : SwfCheckBox
    {
        public Notification Notification;
        public SetsOnButton On;
        public SetsOffButton Off;
    }
}
