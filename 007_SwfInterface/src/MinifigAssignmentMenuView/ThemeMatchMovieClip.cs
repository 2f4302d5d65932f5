/*
 * Theme match clip on the card; its single member is the banner text MatchTF.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Theme's Country Flag
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class ThemeMatchMovieClip : SwfMovieClip
    {
        public MatchBannerTextField MatchTF;
    }
}
