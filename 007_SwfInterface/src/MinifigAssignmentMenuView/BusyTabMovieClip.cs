using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Busy State Country Flag For The Tab
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class BusyTabMovieClip : SwfMovieClip
    {
        /// <summary>
        /// The busy icon sits inside the busy tab and shows or hides together with it.
        /// </summary>
        public BusyIconsMovieClip Icon;
    }
}
