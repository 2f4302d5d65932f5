using System;
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Just A Graphic To Show User Select Card Work Area In Test Environment   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class TestBoxMovieClip : SwfMovieClip
    {
        
    }
}
