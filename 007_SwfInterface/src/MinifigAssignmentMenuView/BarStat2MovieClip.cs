using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
        /**<summary>
        //*Column Representation Of Stat2   
        ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class BarStat2MovieClip : SwfMovieClip
    {
        
    }
}
