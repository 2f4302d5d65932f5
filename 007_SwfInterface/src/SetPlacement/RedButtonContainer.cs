/*
 * Movie clip exposing a red nine-slice and a ButtonTextField; CancelButton holds one as Container.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class RedButtonContainer : SwfMovieClip
    {
        public RedButtonNineSlice RedButton;
        public ButtonTextField ButtonText;
    }
}
