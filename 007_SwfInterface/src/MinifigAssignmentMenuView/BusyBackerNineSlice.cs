using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Busy Tab BackerContainer
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class BusyBackerNineSlice : SwfNineSlice
    {
        
    }
}
