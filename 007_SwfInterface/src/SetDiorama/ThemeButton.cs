/*
 * Simple button, tied to the SetDioramaHud SWF, exposing a Notification and a ThemePlaceholder as
 * fields.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class ThemeButton : SwfButtonSimple
    {
        public Notification Notification;
        public ThemePlaceholder Placeholder;
    }
}
