using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Busy Background Tab   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class BusyBackgroundMovieClip : SwfMovieClip
    {
        
    }
}
