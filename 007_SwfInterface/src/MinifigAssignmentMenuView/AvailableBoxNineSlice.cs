using System.Collections.Generic;
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*The 1st Screen Bounding Box Scaled During The Minifig List Animation   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class AvailableBoxNineSlice : SwfNineSlice
    {
        
    }
}
