using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Environmental Bar   
    ///</summary>*

    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class AssignedBackgroundMovieClip : SwfMovieClip
    {
        
    }
}
