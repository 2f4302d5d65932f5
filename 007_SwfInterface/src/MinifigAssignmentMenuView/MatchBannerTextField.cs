using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Header Text On Match Banner
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class MatchBannerTextField : SwfTextfield
    {
    }
}
