/*
 * Empty movie clip subclass; SwfSetBuildingHudView holds one as Bag3.
 */
using UserInterface;

namespace SwfInterface.SetBuilding
{
    public class Bag3 : SwfMovieClip { }
}
