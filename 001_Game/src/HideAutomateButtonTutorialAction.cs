/*
 * Hides the action phase automate toggle when the action phase is the current game state, then
 * ends at once whatever the state.
 */
using Ixtarex.Engine;

namespace Game
{
    [Component("Tutorial/Action/HideAutomateButtonTutorialAction", false)]
    public class HideAutomateButtonTutorialAction : TutorialAction
    {
        protected override void Create()
        {
            if (GameStateManager.Instance.CurrentGameState is GSActionPhase)
            {
                Game.Components.UI.APCombatHudController ctrl = Game.Components.UI.APCombatHudControllerComponent.Instance.Controller;
                if (ctrl != null)
                {
                    ctrl.AutoBtnToggle.Visible = false;
                }
            }
            EndAction();
        }

        /// <summary>
        /// Overrides without calling the base, so nothing is undone and the toggle stays hidden.
        /// </summary>
        public override void Destroy()
        {
        }
    }
}
