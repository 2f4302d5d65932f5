/*
 * Empty movie clip subclass; BottomBar and FlyoutContainer each hold one.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class SetImagePlaceholder : SwfMovieClip {}
}
