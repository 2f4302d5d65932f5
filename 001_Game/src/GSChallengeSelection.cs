/*
 * Game state for the challenge selection screen, driving a ChallengeSelectionMenuController
 * through the state lifecycle. Starting pushes the menu hidden. Resuming animates it in, fills it
 * with the campaign manager's challenges and subscribes to selection. Suspending animates it out
 * and unsubscribes, and stopping pops it. Picking a campaign switches to a GSCampaignMap for it,
 * and each update refreshes the menu's timers once its stage is available.
 */
using Game.Components.UI;

namespace Game
{
    public class GSChallengeSelection : GameState
    {
        private ChallengeSelectionMenuController Controller { get; } = new ChallengeSelectionMenuController();

        public GSChallengeSelection()
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_CHALLENGE_SELECT;
            PointcutLocation = "Training";
        }

        /// <summary>
        /// Returns the first challenge in the menu's current list whose CampaignId matches, or null
        /// when none does, so it only sees entries set by the last SetListData.
        /// </summary>
        public Challenge GetChallengeCampaignByCampaignId(string campaignId)
        {
            return Controller.ChallengeListData.Find(evt => evt.CampaignId == campaignId);
        }

        protected override void OnStateUpdated()
        {
            if (IsStageAvailable)
            {
                Controller.RefreshTimers();
            }

            base.OnStateUpdated();
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            Controller.Push();
            Controller.Hide(animate: false);
        }

        protected override void OnStateResumed()
        {
            FreemiumBarController.Instance?.TransitionTo(Localization.ENTRY.CHALLENGES_TITLE, FreemiumBarVisualState.Standard);
            Controller.AnimatePush();
            Controller.SetListData(CampaignManagerComponent.Instance.Challenges);

            // Subscribed on every resume and removed in OnStateSuspended, so the handler is
            // attached at most once while the screen is visible.
            Controller.OnCampaignSelected += OnCampaignSelected;

            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.Challenges);

            var soundManager = GameSoundManager.Instance;
            soundManager.GlobalAudioActor.SetState("state_menu_location", "state_training");
            soundManager.GlobalAudioActor.SetState("state_battle", "st_battlestate_no_battle");
            soundManager.GlobalAudioActor.SetState("state_environments", "menu");
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();

            Controller.AnimatePop();

            Controller.OnCampaignSelected -= OnCampaignSelected;
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();

            Controller.Pop();
        }

        private bool IsStageAvailable => Controller != null && Controller.IsStageAvailable;

        private void OnCampaignSelected(Campaign campaign)
        {
            GameStateManager.Instance.GoToState(new GSCampaignMap(campaign));
        }
    }

}
