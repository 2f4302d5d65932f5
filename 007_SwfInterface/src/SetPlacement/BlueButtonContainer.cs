/*
 * Movie clip exposing a blue nine-slice and this namespace's ButtonTextField; SaveButton holds one
 * as Container.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class BlueButtonContainer : SwfMovieClip
    {
        public BlueButtonNineSlice BlueButton;
        public ButtonTextField ButtonText;
    }
}
