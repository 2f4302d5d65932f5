using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //* Nine Slice Used To Scale To Theme Bubble   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class SetMatchNineSlice : SwfNineSlice
    {
        
    }
}
