/*
 * Text field, tied to the SetDioramaHud SWF and separate from the same-named SetPlacement and
 * ShelfBottomBar classes.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class ButtonTextField : SwfTextfield {}
}
