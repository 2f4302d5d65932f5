/*
 * Empty text field subclass, tied by attribute to the SetDioramaHud SWF file.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class ThemeBtnTextField : SwfTextfield {}
}
