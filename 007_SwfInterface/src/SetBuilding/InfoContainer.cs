/*
 * Movie clip, tied to the SetBuilding SWF, whose only member is InfoTF.
 */
using UserInterface;

namespace SwfInterface.SetBuilding
{
    [SwfAsset("Flash/SetBuilding.swf")]
    public class InfoContainer : SwfMovieClip
    {
        public InfoTextField InfoTF;
    }
}
