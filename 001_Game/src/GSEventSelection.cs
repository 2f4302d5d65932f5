/*
 * Game state for the event selection screen, driving an EventSelectionMenuController through the
 * lifecycle: pushed hidden on start, animated in and filled on resume, animated out on suspend,
 * popped on stop. On resume it also sets the freemium bar title with one event-energy element per
 * listed event and sets the menu audio states. Choosing an event that has already ended shows an
 * expired popup whose closing reloads the list. Any other event opens its campaign map.
 */
using Game.Components.UI;
using System.Collections.Generic;

namespace Game
{
    public class GSEventSelection : GameState
    {
        private EventSelectionMenuController Controller { get; } = new EventSelectionMenuController();

        public GSEventSelection()
        {
            PointcutLocation = "Events";
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_EVENT_SELECTION;
        }

        protected override void OnStateUpdated()
        {
            if(IsStageAvailable)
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
            // The tutorial is loaded before the base resume and started only after the list and
            // freemium bar are set up.
            TutorialManager.Instance.CheckAndLoadTutorial(RequiredScreen.EventSelection, true);

            base.OnStateResumed();
            
            Controller.AnimatePush();
            Controller.SetListData();

            Controller.OnCampaignSelected += OnCampaignSelected;

            // Builds one EventEnergy entry per event in the list; for example three events give
            // three elements, while none gives the plain Standard bar below.
            var listFreemiumBarElementType = new List<FreemiumBarElementType>();
            for (int i = 0; i < Controller.EventListData.Count; i++)
                listFreemiumBarElementType.Add(FreemiumBarElementType.EventEnergy);
            FreemiumBarController freemium = FreemiumBarController.Instance;
            if (freemium != null)
            {
                if (listFreemiumBarElementType.Count == 0)
                {
                    freemium.TransitionTo(Localization.ENTRY.EVENT_CAMPAIGNS_TITLE, FreemiumBarVisualState.Standard);
                }
                else
                {
                    freemium.TransitionTo(Localization.ENTRY.EVENT_CAMPAIGNS_TITLE, FreemiumBarVisualState.Standard, listFreemiumBarElementType.ToArray());
                }
            }

            TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.EventSelection);

            var soundManager = GameSoundManager.Instance;
            soundManager.GlobalAudioActor.SetState("state_menu_location", "state_events");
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
        
        private bool IsStageAvailable => Controller.IsStageAvailable;

        /// <summary>
        /// isReplayable defaults to true and is passed on to the campaign map; the event is cast to
        /// Campaign for it.
        /// </summary>
        private void OnCampaignSelected(Event eventCampaign, bool isReplayable = true)
        {
            if(eventCampaign.IsEnded)
            {
                CreateEventExpiredPopup(Controller.RefreshData);
                return;
            }

            GameStateManager.Instance.GoToState(new GSCampaignMap((Campaign)eventCampaign, isReplayable));
        }

        /// <summary>
        /// Pushes a locked popup on top of the current screen with OK, title and description texts;
        /// onClose runs when it closes, here refreshing the event list.
        /// </summary>
        private void CreateEventExpiredPopup(System.Action onClose)
        {
            var popup = new LockedPopupController();
            popup.PushOnTop();
            popup.SetButtonText(Localization.ENTRY.BUTTON_OK);
            popup.SetTitle(Localization.CAMPAIGNS.EVENT_EXPIRED_TITLE);
            popup.SetDescription(Localization.CAMPAIGNS.EVENT_EXPIRED_INFO);
            popup.OnClose += onClose;
        }
    }
}
