/*
 * Minifig assignment menu view declaring a bottom container, the scrollable minifig list and a
 * CardBoundsMovieClip named Bounds.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Minifig Assignment   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class SwfMinifigAssignmentMenuView : UserInterface.MenuView
    {
        public ListBottomContainerMovieClip Bottom;
        public MinifigAssignmentList MinifigsList;
        public CardBoundsMovieClip Bounds;
    }
}
