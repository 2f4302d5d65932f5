/*
 * Declares the quest progress view in Flash/QuestProgressHud.swf. Its one QuestProgressContainer
 * field holds a progress indicator and a progress backer, both bare clips.
 */
using Common;
using UserInterface;

namespace SwfInterface.QuestProgressHudView
{
    [SwfAsset("Flash/QuestProgressHud.swf")]
    public class SwfQuestProgressHudView : HudView
    {
        public QuestProgressContainer QuestProgressConatiner;
    }

    public class ProgressBacker : SwfMovieClip { }

    public class QuestProgressContainer : SwfMovieClip
    {
        public ProgressIndicator ProgressIndicator;
        public ProgressBacker ProgressBacker;
    }

    public class ProgressIndicator : SwfMovieClip { }
}
