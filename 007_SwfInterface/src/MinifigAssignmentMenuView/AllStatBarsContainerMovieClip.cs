/*
 * Holds four stat containers, Stat1 to Stat4, and each one pairs a stat text field with a bar
 * clip.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Container To Card's Stats
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class AllStatBarsContainerMovieClip : SwfMovieClip
    {
        public StatBarContainerMovieClip Stat1;
        public StatBarContainerMovieClip Stat2;
        public StatBarContainerMovieClip Stat3;
        public StatBarContainerMovieClip Stat4;
    }
}
