using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Little Heart Asset For Easy Access   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class HeartMovieClip : SwfMovieClip
    {
        
    }
}
