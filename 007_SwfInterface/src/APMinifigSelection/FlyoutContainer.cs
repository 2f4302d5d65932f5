/*
 * Movie clip that groups a title container, an info container and a set image placeholder as typed
 * fields; it has no methods.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class FlyoutContainer : SwfMovieClip
    {
        public FlyoutTitleContainer TitleContainer;
        public FlyoutInfoContainer InfoContainer;
        public SetImagePlaceholder SetViewSetPlaceholder;
    }
}
