/*
 * Empty movie clip subclass; SwfSetBuildingHudView holds one as Bag1.
 */
using UserInterface;

namespace SwfInterface.SetBuilding
{
    public class Bag1 : SwfMovieClip { }
}
