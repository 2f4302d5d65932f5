using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Main Boundary Box
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class SelectionMenuBackgroundNineSlice : SwfNineSlice
    {
    }
}
