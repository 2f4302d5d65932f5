/*
 * Checkbox subclass exposing a Notification, from this namespace, plus Off and On buttons as typed
 * fields.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class MinifigsCheckBox : SwfCheckBox
    {
        public Notification Notification;
        public MinifigsOffButton Off;
        public MinifigsOnButton On;
    }
}
