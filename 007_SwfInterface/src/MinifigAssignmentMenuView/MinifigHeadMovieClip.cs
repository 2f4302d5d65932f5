using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //* Minifig Portrait   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class MinifigHeadMovieClip : SwfMovieClip
    {
        
    }
}
