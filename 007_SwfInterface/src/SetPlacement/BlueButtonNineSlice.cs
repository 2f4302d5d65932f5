/*
 * Empty nine-slice subclass; BlueButtonContainer holds one as BlueButton.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class BlueButtonNineSlice : SwfNineSlice {}
}
