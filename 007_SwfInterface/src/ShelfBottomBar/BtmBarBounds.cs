/*
 * Empty movie clip subclass; SwfShelfBottomBarHudView holds one as BarBound.
 */
using UserInterface;

namespace SwfInterface.ShelfBottomBar
{
    public class BtmBarBounds : SwfMovieClip {}
}
