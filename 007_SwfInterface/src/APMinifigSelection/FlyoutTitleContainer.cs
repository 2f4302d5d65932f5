/*
 * Movie clip whose only member is TitleTF; FlyoutContainer holds one as TitleContainer.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class FlyoutTitleContainer : SwfMovieClip
    {
        public FlyoutTitleTextField TitleTF;
    }
}
