using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*TextFled For Displaying Numeric Value in Level Backer   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class LevelTextField : SwfTextfield
    {
        
    }
}
