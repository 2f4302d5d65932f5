/*
 * Empty nine-slice subclass; RedButtonContainer holds one as RedButton.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class RedButtonNineSlice : SwfNineSlice { }
}
