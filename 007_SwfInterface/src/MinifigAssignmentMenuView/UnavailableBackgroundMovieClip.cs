using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Unavailable Border   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class UnavailableBackgroundMovieClip : SwfMovieClip
    {
        
    }
}
