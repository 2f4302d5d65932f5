/*
 * Health container clip on the card, exposing a single HeartMovieClip as Heart.
 */
using UserInterface;

namespace SwfInterface.MinifigAssignmentMenuView
{
    ///<summary> 
    //*Health Container Card   
    ///</summary>*/
    [SwfAsset("Flash/MinifigAssignment.swf")] 
    public class HealthContainerMovieClip : SwfMovieClip
    {
        public HeartMovieClip Heart;
    }
}
