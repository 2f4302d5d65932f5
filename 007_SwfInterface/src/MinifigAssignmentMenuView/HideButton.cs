using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Button Used To Hide Minifigs View To Reveal Assignment View Behind It   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class HideButton : SwfButtonSimple
    {
        
    }
}
