using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    /**<summary>
    //Invisible Box To Define Boundaries
    ///</summary>*/
    public class CardBoundsMovieClip : SwfMovieClip
    {
        
    }
}
