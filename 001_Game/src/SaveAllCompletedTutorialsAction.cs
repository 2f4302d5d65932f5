/*
 * Saves every completed tutorial. With IncludeSelf, it first hard-completes the owning tutorial,
 * so that tutorial is in the save even though it is still running.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Tutorial/Action/SaveAllCompletedTutorialsAction", false)]
    public class SaveAllCompletedTutorialsAction : TutorialAction
    {
        public bool IncludeSelf { get; set; } = false;

        protected override void Create()
        {
            if (IncludeSelf) TutorialManager.Instance?.HardCompleteTutorial(Tutorial.TutorialType);
            TutorialManager.Instance?.SaveAllCompletedTutorials();
            EndAction();
        }

        public override void Destroy()
        {
        }
    }
}
