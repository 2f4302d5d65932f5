using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Column Representation Of Stat3   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class BarStat3MovieClip : SwfMovieClip
    {
        
    }
}
