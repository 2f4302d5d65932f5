/*
 * Empty movie clip, separate from APMinifigSelection.MinifigPlaceholder; TutorialContainer holds
 * two.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    public class MinifigPlaceholder : SwfMovieClip { }
}
