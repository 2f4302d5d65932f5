/*
 * HudView subclass, tied to the TutorialDialogue SWF, exposing a TutorialContainer and a Bounds
 * clip as typed fields.
 */
using UserInterface;

namespace SwfInterface.TutorialDialogue
{
    [SwfAsset("Flash/TutorialDialogue.swf")]
    public class TutorialDialogueHudView : UserInterface.HudView
    {
        public TutorialContainer Container;
        public Bounds Bounds;
    }
}
