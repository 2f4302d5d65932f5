using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Busy Icon In Busy Container
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class BusyIconsMovieClip : SwfMovieClip
    {
        
    }
}
