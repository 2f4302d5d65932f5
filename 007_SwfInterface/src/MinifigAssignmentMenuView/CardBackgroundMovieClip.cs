using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Orange Metallic Card Overlay   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class CardBackgroundMovieClip : SwfMovieClip
    {
        
    }
}
