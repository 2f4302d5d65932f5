/*
 * Movie clip whose only member is TF, this namespace's NameTextField.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    public class NameTag : SwfMovieClip
    {
        public NameTextField TF;
    }
}
