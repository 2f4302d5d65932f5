using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Column Representation Of Stat4   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class BarStat4MovieClip : SwfMovieClip
    {
        
    }
}
