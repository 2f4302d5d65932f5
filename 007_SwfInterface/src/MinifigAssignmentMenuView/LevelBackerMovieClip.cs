using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Level Beneath Bubble
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class LevelBackerMovieClip : SwfMovieClip
    {
        
    }
}
