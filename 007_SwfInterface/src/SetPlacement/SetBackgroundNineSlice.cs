/*
 * Empty nine-slice subclass; SwfSetPlacementHudView holds one as SetBackground.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class SetBackgroundNineSlice : SwfNineSlice { }
}
