/*
 * Empty text field, tied to the SetDioramaHud SWF; ToolButton holds one as numToolsTF.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class OwnedToolsTextField : SwfTextfield {}
}
