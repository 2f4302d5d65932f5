/*
 * Game state that hides the freemium and bottom bars while it is resumed and shows them again when
 * it is suspended. Start, stop and update only defer to the base state.
 */
using Game.Components.UI;

namespace Game
{
    internal class GSCloudTransition : GameState
    {
        public GSCloudTransition()
        {
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
        }
        protected override void OnStateResumed()
        {
            base.OnStateResumed();
            // Visibility changes only on resume and suspend, not on start or stop.
            FreemiumBarController.Instance.Visible = false;
            BottomBarController.Instance.Visible = false;
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();
            FreemiumBarController.Instance.Visible = true;
            BottomBarController.Instance.Visible = true;
        }

    }
}
