/*
 * HudView subclass, tied to the SetBuilding SWF, exposing three bag clips and a bottom bar as
 * typed fields.
 */
using UserInterface;

namespace SwfInterface.SetBuilding
{
    [SwfAsset("Flash/SetBuilding.swf")]
    public class SwfSetBuildingHudView : HudView
    {
        public Bag1 Bag1;
        public Bag2 Bag2;
        public Bag3 Bag3;
        public BottomBar Bar;
    }
}
