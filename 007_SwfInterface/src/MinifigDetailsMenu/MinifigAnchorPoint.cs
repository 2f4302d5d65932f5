using UserInterface;

namespace SwfInterface.MinifigDetailsMenu
{
    ///<summary> 
    //*empty anchor Point For Connecting Or Disconnecting Module
    ///</summary>*/
    [SwfAsset("Flash/MinifigDetailsMenu.swf")] 
    public class MinifigAnchorPoint : SwfMovieClip
    {
    }
}
