using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Used To Expand The Text Fields   
    ///</summary>*/
    public class ListBottomContainerMovieClip : SwfMovieClip
    {
        
    }
}
