/*
 * Empty movie clip subclass; SwfSetPlacementHudView holds one as Placeholder.
 */
using UserInterface;

namespace SwfInterface.SetPlacement
{
    public class Placeholder : SwfMovieClip { }
}
