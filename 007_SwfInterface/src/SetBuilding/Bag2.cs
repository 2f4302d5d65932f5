/*
 * Empty movie clip subclass; SwfSetBuildingHudView holds one as Bag2.
 */
using UserInterface;

namespace SwfInterface.SetBuilding
{
    public class Bag2 : SwfMovieClip { }
}
