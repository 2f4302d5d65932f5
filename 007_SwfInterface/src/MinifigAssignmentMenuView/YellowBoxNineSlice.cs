using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Just Used To Hide Some Stuff Till We Need   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class YellowBoxNineSlice : SwfNineSlice
    {
        
    }
}
