/*
 * HudView subclass, tied to the ShelfBottomBar SWF, exposing three buttons and a bounds clip as
 * typed fields; it adds no methods.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    [SwfAsset("Flash/ShelfBottomBar.swf")]
    public class SwfShelfBottomBarHudView : UserInterface.HudView
    {
        public ActivitiesButton ActivitiesBtn;
        public MinifigsButton MinifigsBtn;
        public SetsButton SetsBtn;
        public BtmBarBounds BarBound;
    }
}
