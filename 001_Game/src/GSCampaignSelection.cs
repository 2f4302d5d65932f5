/*
 * Game state for the campaign selection screen. It builds its menu controller once, pushes it when
 * the state starts and pops it when the state stops. Resume and suspend come in pairs: they
 * animate the menu in and out, and they add and remove the OnCampaignSelected handler. The handler
 * is therefore attached only while the state is on top. Picking a campaign sends the state manager
 * to a new campaign map for that campaign.
 */
using Game.Components.UI;
using System.Linq;
using System.Collections.Generic;

namespace Game
{
	public class GSCampaignSelection : GameState
	{
		CampaignSelectionMenuController CampaignSelectionUI;

		public GSCampaignSelection() : base()
		{
			PointcutLocation = "Campaign";
			CampaignSelectionUI = new CampaignSelectionMenuController();
			TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_CAMPAIGN_SELECT;
		}

		protected override void OnStateStarted()
		{
			base.OnStateStarted();
			
			CampaignSelectionUI.Push(null);
			CampaignSelectionUI.Hide(false);
		}

		protected override void OnStateStopped()
		{
			base.OnStateStopped();
			
			CampaignSelectionUI.Pop();
		}

		protected override void OnStateUpdated()
		{
			base.OnStateUpdated();
		}

		protected override void OnStateResumed()
		{
			base.OnStateResumed();
			CampaignSelectionUI.AnimatePush();
			// The list is reloaded on every resume, so it reflects the campaigns as they are when
			// the screen returns.
			CampaignSelectionUI.SetListData(CampaignManagerComponent.Instance.Campaigns);
			// Removed again in OnStateSuspended. Each resume must be matched by a suspend, or the
			// handler is attached twice and fires twice.
			CampaignSelectionUI.OnCampaignSelected += OnCampaignSelected;

			var FreemiumUI = FreemiumBarController.Instance;
			if ( FreemiumUI != null )
			{
				// Energy is always shown. BinEnergy is added only when the player's progression
				// data holds that campaign key.
				List<FreemiumBarElementType> FreemiumElements = new List<FreemiumBarElementType>
                {
                    FreemiumBarElementType.Energy
                };

				// Add the gold brick energy to the freemium bar if the player has unlocked the level
				if (PlayerProfile.Instance.CampaignProgressionData.ContainsKey("CAMPAIGNS.LEGO_BIN_CAMPAIGN"))
					FreemiumElements.Add(FreemiumBarElementType.BinEnergy);

                FreemiumUI.TransitionTo(Localization.CAMPAIGNS.BOARD_INSTRUCTION, FreemiumBarVisualState.Standard, elements : FreemiumElements.ToArray());
			}
      
            var transitionComponent = GameStateManager.Component.GameObject.GetComponent<GSTransitionComponent>();
			// Tutorials are checked only when a transition component exists and one more condition
			// holds. Either it is loading this state type, or its RefObject has no extra states
			// stacked.
			if ( transitionComponent != null
                 && ( transitionComponent.StateToLoad is GSCampaignSelection
					  || transitionComponent.RefObject.ExtraStatesInStack.Any() == false ) )
            {
                TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.CampaignSelection);
			}

			GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_campaign");
		}

		protected override void OnStateSuspended()
		{
			base.OnStateSuspended();

			CampaignSelectionUI.AnimatePop();
			CampaignSelectionUI.OnCampaignSelected -= OnCampaignSelected;
		}

		public void ScrollToCampaign(string campaignId)
		{
			CampaignSelectionUI?.ScrollToCampaign(campaignId);
		}

		void OnCampaignSelected(Campaign campaign)
		{
			// Each selection builds a fresh GSCampaignMap for the chosen campaign.
			GameStateManager.Instance.GoToState<GSCampaignMap>(new GSCampaignMap(campaign));
		}
	}
}
