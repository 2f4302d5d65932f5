/*
 * Simple button, tied to the SetDioramaHud SWF, whose only member is numToolsTF, an
 * OwnedToolsTextField.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class ToolButton : SwfButtonSimple
    {
        public OwnedToolsTextField numToolsTF;
    }
}
