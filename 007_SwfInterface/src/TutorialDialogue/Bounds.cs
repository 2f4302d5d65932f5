/*
 * Empty movie clip subclass; TutorialDialogueHudView holds one as Bounds.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    public class Bounds : SwfMovieClip { }
}
