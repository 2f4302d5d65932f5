/*
 * Game state that owns a SetBuildModeController for its whole run. The controller is built on
 * start from the store id and template name passed to the constructor, updated on each state
 * update, and disposed on stop before the base stop runs. On resume the state hides the freemium
 * bar and sets the global audio "state_menu_location" state to "state_sets".
 */
using Common;
using Game.Components;
using Game.Components.UI;
using Game.SetBuildMode;
using Ixtarex.VSS;
using LogUtils = Common.LogUtils;
using Ixtarex.Engine;

namespace Game
{
    public class GSSetBuildMode : GameState
    {
        SetBuildModeController mStateController;

        private string storeId;
        private string templateName;

        public GSSetBuildMode(string id, string template)
        {
            storeId = id;
            templateName = template;
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
            // mStateController is assigned only in OnStateStarted, so an update that arrives
            // before the state has started would hit a null controller.
            mStateController.OnUpdate();
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            mStateController = new SetBuildModeController(storeId, templateName);
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();

            FreemiumBarController.Instance.Hide();

            GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_sets");
        }

        protected override void OnStateStopped()
        {
            mStateController.Dispose();
            base.OnStateStopped();
        }
    }
}
