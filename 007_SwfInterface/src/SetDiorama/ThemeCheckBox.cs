/*
 * Checkbox, tied to the SetDioramaHud SWF, whose Off field is a ThemeButton and whose On field is
 * a ThemeSelectedButton.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class ThemeCheckBox : SwfCheckBox
    {
        public ThemeButton Off;
        public ThemeSelectedButton On;
    }
}
