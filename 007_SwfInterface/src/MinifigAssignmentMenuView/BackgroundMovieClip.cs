/*
 * Card background clip whose only member is the grey nine-slice SlicedBG.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Environmental Card Background   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class BackgroundMovieClip : SwfMovieClip
    {
        public GreyBottomBackgroundNineSlice SlicedBG;
    }
}
