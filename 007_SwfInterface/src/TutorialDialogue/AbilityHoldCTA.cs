/*
 * Movie clip, tied to the TutorialDialogue SWF, whose only member is TF, an AbilityHoldTextField.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    [SwfAsset("Flash/TutorialDialogue.swf")]
    public class AbilityHoldCTA : SwfMovieClip
    {
        public AbilityHoldTextField TF;
    }
}
