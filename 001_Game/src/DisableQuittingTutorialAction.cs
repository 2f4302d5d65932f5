/*
 * Turns on the tutorial manager's action-phase quit block and ends immediately, so its step does
 * not wait on it.
 */
using Ixtarex.Engine;

namespace Game
{
    public class DisableQuittingTutorialAction : TutorialAction
    {
        protected override void Create()
        {
            TutorialManager.Instance.DisableAPQuit = true;
            EndAction();
        }
        public override void Destroy()
        {
        }
    }
}
