using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Column Representation Of Stat1   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class BarStat1MovieClip : SwfMovieClip
    {
        
    }
}
