/*
 * Movie clip whose only member is InfoTF; FlyoutContainer holds one as InfoContainer.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class FlyoutInfoContainer : SwfMovieClip
    {
        public FlyoutInfoTextField InfoTF;
    }
}
