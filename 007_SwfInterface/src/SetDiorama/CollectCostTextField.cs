/*
 * Empty text field, tied to the SetDioramaHud SWF; DragToolButton holds one as CostTF.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class CollectCostTextField : SwfTextfield {}
}
