/*
 * Holds four column clips, Bar1 to Bar4, typed BarStat1MovieClip through BarStat4MovieClip;
 * StatBarContainerMovieClip exposes it as Stat.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Just Environmental Bars   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class StatBarMovieClip : SwfMovieClip
    {
        public BarStat1MovieClip Bar1;
        public BarStat2MovieClip Bar2;
        public BarStat3MovieClip Bar3;
        public BarStat4MovieClip Bar4;
    }
}
