/*
 * Empty movie clip, separate from APMinifigSelection.BottomBar; SwfSetBuildingHudView holds it as
 * Bar.
 */
using UserInterface;

namespace SwfInterface.SetBuilding
{
    public class BottomBar : SwfMovieClip { }
}
