/*
 * Declares the quest complete view in Flash/QuestCompleteHud.swf, which holds one CompleteButton
 * whose ButtonText field is a CollectButtonTextField.
 */
using Common;
using UserInterface;

namespace SwfInterface.QuestCompleteHud
{
    [SwfAsset("Flash/QuestCompleteHud.swf")]
    public class SwfQuestCompleteHudView : HudView
    {
        public CompleteButton CollectButton;
    }

    public class CompleteButton : SwfButtonSimple {
        public CollectButtonTextField ButtonText;
    }

    public class CollectButtonTextField : SwfTextfield { }
}
