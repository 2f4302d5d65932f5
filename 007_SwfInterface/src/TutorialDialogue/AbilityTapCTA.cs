/*
 * Movie clip, tied to the TutorialDialogue SWF, whose only member is TF, an AbilityTapTextField.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    [SwfAsset("Flash/TutorialDialogue.swf")]
    public class AbilityTapCTA : SwfMovieClip
    {
        public AbilityTapTextField TF;
    }
}
