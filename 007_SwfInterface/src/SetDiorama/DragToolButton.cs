/*
 * Simple button, tied to the SetDioramaHud SWF, whose only member is CostTF.
 */
using UserInterface;

namespace SwfInterface.SetDiorama
{
    [SwfAsset("Flash/SetDioramaHud.swf")]
    public class DragToolButton : SwfButtonSimple
    {
        public CollectCostTextField CostTF;
    }
}
