/*
 * Gear module clip from MinifigDetailsMenu.swf that groups a minifig anchor, gear pips, left and
 * right arrow buttons and a combine-gear button.
 */
using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*Details Gear Module assets
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class GearModule : SwfMovieClip
    {
        public MinifigAnchorPoint MinifigAnchor;
        public GearPips GearPips;
        public ArrowLeftButton ArrowLeft;
        public ArrowRightButton ArrowRight;
        public CombineGearButton CombineGearBtn;
    }
}
