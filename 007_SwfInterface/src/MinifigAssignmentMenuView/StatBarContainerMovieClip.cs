/*
 * One stat entry pairing a StatTextField label with a StatBarMovieClip of four bars.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Individual Stat Container   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class StatBarContainerMovieClip : SwfMovieClip
    {
        public StatTextField StatTF;
        public StatBarMovieClip Stat;
    }
}
