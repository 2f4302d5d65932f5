/*
 * Empty movie clip subclass, held five times by SelectedMinifigBar and separate from the
 * TutorialDialogue class of the same name.
 */
using UserInterface;

namespace SwfInterface.APMinifigSelection
{
    public class MinifigPlaceholder : SwfMovieClip {}
}
