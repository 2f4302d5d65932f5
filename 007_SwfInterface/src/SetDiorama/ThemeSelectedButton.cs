/*
 * Simple button, tied to the SetDioramaHud SWF, whose only member is Placeholder.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class ThemeSelectedButton : SwfButtonSimple
    {
        public ThemePlaceholder Placeholder;
    }
}
