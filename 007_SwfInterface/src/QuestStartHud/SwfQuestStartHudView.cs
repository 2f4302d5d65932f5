/*
 * Declares the quest start view in Flash/QuestStartHud.swf, holding one StartButton with a
 * StartButtonTextField named ButtonText.
 */
using Common;
using UserInterface;

namespace SwfInterface.QuestStartHud
{
    [SwfAsset("Flash/QuestStartHud.swf")]
    public class SwfQuestStartHudView : HudView
    {
        public StartButton StartButton;
    }

    public class StartButton : SwfButtonSimple
    {
        public StartButtonTextField ButtonText;
    }

    public class StartButtonTextField : SwfTextfield { }
}
