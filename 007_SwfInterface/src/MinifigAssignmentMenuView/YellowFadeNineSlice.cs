using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Nine Slice For The Outline Boxs   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class YellowFadeNineSlice : SwfNineSlice
    {
        
    }
}
