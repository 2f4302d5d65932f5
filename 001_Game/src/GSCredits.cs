/*
 * Game state that shows the credits screen: the menu controller is created once and pushed when
 * the state resumes, popped when it is suspended or stopped. Popups are hidden while the credits
 * are shown and made visible again on suspend.
 */
using System.Runtime.CompilerServices;
using Common;
using Game.Components;
using Game.Components.UI;

namespace Game
{
    public class GSCredits : GameState
    {

        /// <summary>
        /// Created in the constructor and reused on every resume.
        /// </summary>
        private Game.Components.UI.CreditsMenuController mCreditsUI;

        public GSCredits() : base()
        {
            mCreditsUI = new CreditsMenuController();
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_CREDITS;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            mCreditsUI.Pop();
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();
            mCreditsUI.Push();
            UIPopupManager.Instance.TogglePopupVisibility(false);
        }
        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();
            mCreditsUI.Pop();
            // Suspension restores popup visibility hidden in OnStateResumed.
            UIPopupManager.Instance.TogglePopupVisibility(true);
        }

    }
}
