/*
 * Simple button subclass that adds four typed child fields, three text fields and a
 * ConfirmCostIcon; it has no methods.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class ConfirmButton : SwfButtonSimple
    {
        public ConfirmCostTextField CostTF;
        public ButtonTitleCenterTextField CenterTF;
        public ConfirmTextField LeftTF;
        public ConfirmCostIcon Icon;
    }
}
