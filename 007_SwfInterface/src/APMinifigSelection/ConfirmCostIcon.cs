/*
 * Empty movie clip subclass with no attribute; ConfirmButton holds one as Icon.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class ConfirmCostIcon : SwfMovieClip {}
}
