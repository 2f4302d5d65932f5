/*
 * Simple button, tied to the SetDioramaHud SWF, whose only member is TF, this namespace's
 * ButtonTextField.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class BuildButton : SwfButtonSimple
    {
        public ButtonTextField TF;
    }
}
