/*
 * Movie clip, tied to the SetBuilding SWF, exposing an info container and a title container as
 * fields.
 */
using UserInterface;

namespace SwfInterface.SetBuilding
{
    [SwfAsset("Flash/SetBuilding.swf")]
    public class FlyoutWindow : SwfMovieClip
    {
        public InfoContainer InfoContainer;
        public TitleContainer TitleContainer;
    }
}
