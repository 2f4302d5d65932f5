/*
 * Game state for choosing a team, an optional guild guest minifig and a set before a battle, and
 * for starting that battle. Resume sets up and pushes the menu and subscribes OnStartBattle to the
 * start button; suspend unsubscribes and pops the menu, and stop destroys the selection room.
 * Starting writes the team, set and guest into ActionPhaseDataManager and asks the server to start
 * the battle. Only on a successful response does it spend energy, record usage, choose a loading
 * background and move to the action phase.
 */
using Common;
using Game.Components.UI;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserInterface;
using static Game.Components.UI.LoadingScreenControllerComponent;
using Game.Components.UI.Data;
using Game.Localization;

namespace Game
{
	public class GSTeamSelection : GameState
	{
		private MinifigSelectionData mInitialMFData;
		public BattleData mBattleData;

		private World world = GameApplication.Instance.World;

		public TeamSelectionMenuController TeamSelectionUI { get; } = new TeamSelectionMenuController();

		public GSTeamSelection(MinifigSelectionData mfData, BattleData battleData)
		{
			mInitialMFData = mfData;
			mBattleData = battleData;
			TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_TEAM_SELECTION;
		}

		protected override void OnStateStarted()
		{
			base.OnStateStarted();
		}

		protected override void OnStateStopped()
		{
			base.OnStateStopped();
			MultiPurposeRoomController.Instance?.DestroyRoom(CampaignManagerComponent.Instance?.SelectionRoomTemplate);
		}

		protected override void OnStateUpdated()
		{
			base.OnStateUpdated();
		}

		protected override void OnStateResumed()
		{
			base.OnStateResumed();

			TeamSelectionUI.Setup(mInitialMFData);
			TeamSelectionUI.Push();
			// Subscribes on each resume and unsubscribes on each suspend. Resume and suspend must
			// stay paired, or one click would start the handler more than once.
			TeamSelectionUI.OnStartButtonClicked += OnStartBattle;
			
			TeamSelectionUI.AnimateCloseList(1);

			TeamSelectionUI.HideInfoBar();

			// The info bar hidden just above is shown again only when the freemium bar's
			// transition callback runs.
			FreemiumBarController.Instance.TransitionTo(ENTRY.MINIFIG_SELECTION_TITLE, mInitialMFData.SubTitle, FreemiumBarVisualState.Standard, (x, y) => {
				TeamSelectionUI.ShowInfoBar();
			});
		}

		/// <summary>
		/// Runs as an async void event handler that nothing awaits, so the state can be suspended
		/// while the server request is still pending.
		/// </summary>
		protected virtual async void OnStartBattle()
		{
			BattleData currentBattleData = mBattleData;

			GameStateManager stateManager = GameStateManager.Instance;
			if (stateManager != null)
			{
                MinifigManagerComponent minifigManager = MinifigManagerComponent.Instance;
                ActionPhaseDataManager actionPhaseDataManager = ActionPhaseDataManager.Instance;
                CampaignManagerComponent campaignManager = CampaignManagerComponent.Instance;

				// When the event-expiry popup is shown, the method returns before touching any
				// battle data or contacting the server.
				if (campaignManager.TryShowEventExpiryPopup(actionPhaseDataManager.CurrentCampaign))
					return;

				// These ActionPhaseDataManager fields are written before the server request, and
				// they stay as written if the response reports failure.
				actionPhaseDataManager.CurrentBattleData = currentBattleData;

				actionPhaseDataManager.PlayerQuestTeam = new List<MinifigData>();
				// A null ReadiedTeam leaves the player team as an empty list.
				TeamSelectionUI.ReadiedTeam?.ForEach(id =>
				{
					var minifigData = minifigManager.GetUnlockedMinifigByStoreId(id);
					LogUtils.Assert(minifigData != null, "Somehow an unlocked minifig with storeId: " + id + " has made it into MinifigSelection ReadiedTeam");
					actionPhaseDataManager.PlayerQuestTeam.Add(minifigData);
				});

				actionPhaseDataManager.CurrentSetSelection = TeamSelectionUI.SelectedSetId;

				var guestData = TeamSelectionUI.SelectedGuest;
				// A guest is used only when the player has guild data and a guest was picked;
				// otherwise any earlier guest is cleared.
				if (TorNetServerManager.Instance.MyGuildData != null && guestData != null)
				{
					var minifigData = TorNetServerManager.Instance.MyGuildData.SharedMinifigs[guestData.RoleTag][guestData.PlayerCredentials];
					LogUtils.Assert(minifigData != null, "Somehow an guest minifig from cred: " + guestData.PlayerCredentials + " has made it into MinifigSelection SelectedGuest");
					actionPhaseDataManager.GuestMinifigData = minifigData;
				}
				else
					actionPhaseDataManager.GuestMinifigData = null;

				// Energy type and cost are read before the await, so the later spend uses the
				// values from when Start was pressed.
				string energyType = actionPhaseDataManager.CurrentCampaign.EnergyUsed;
				int energyCost = currentBattleData.Definition.EnergyCost;

				Task<GVSStartBattleResponse> startBattleRequest = TorNetServerManager.Instance.SendStartBattle(
					actionPhaseDataManager.CurrentCampaign,
					energyCost,
					TeamSelectionUI.ReadiedTeam,
					actionPhaseDataManager.CurrentSetSelection,
					guestData?.PlayerCredentials,
					guestData?.RoleTag);

				GVSStartBattleResponse resp = await TorNetServerManager.Instance.WaitForServerResponse<GVSStartBattleResponse>(startBattleRequest);

				// On failure nothing else happens: the menu stays up and no energy is spent.
				if (resp.IsSuccess)
				{
					TeamSelectionUI.Hide();
					FreemiumBarController.Instance.Visible = false;

					PlayerProfile profile = PlayerProfile.Instance;

					profile.SpendEnergy(energyType, energyCost);
					profile.CampaignProfileData.SetRecentTeam(actionPhaseDataManager.CurrentCampaign.CampaignId, TeamSelectionUI.ReadiedTeam, actionPhaseDataManager.CurrentSetSelection);
					if (guestData != null)
					{
						profile.CampaignProfileData.SharedMinifigsUsed++;
						var campaignData = profile.CampaignProfileData;
						// The first use of a guest's credentials creates that credential's list of
						// store ids, and later uses append to it. Repeated store ids are added
						// again.
						if (campaignData.SharedMinifigIds.ContainsKey(guestData.PlayerCredentials))
						{
							campaignData.SharedMinifigIds[guestData.PlayerCredentials].Add(guestData.StoreId);
						}
						else
						{
							var mfStoreIds = new List<string>();
							mfStoreIds.Add(guestData.StoreId);
							campaignData.SharedMinifigIds[guestData.PlayerCredentials] = mfStoreIds;
						}

						AchievementManager.Instance.UpdateAchievements(ActivitySubType.UsedSharedMinifig, 1, updateNotifications: true);
					}

					var templateName = actionPhaseDataManager.CurrentBattle.BattleFieldTemplatePath;
					// Picks the loading-screen entry whose KeyWord equals the battlefield template
					// path exactly; with no match, the default splash image is used.
					var item = LoadingScreenControllerComponent.Instance.LoadingScreen.Find(i => templateName.Equals(i.KeyWord));
					if (item != null)
					{
						LoadingScreenControllerComponent.Instance.SetBackgroundImage(item.Image);
					}
					else //default
					{
						LoadingScreenControllerComponent.Instance.SetBackgroundImage("Menus/images/loadscreens/splash_landscape.png");
					}

					// Pops down to a single camera so the action phase starts from the base camera
					// stack.
					while (CameraDirectorComponent.Instance.Cameras.Count > 1)
					{
						CameraDirectorComponent.Instance.PopCamera();
					}
					GSTransition transition = GSTransition.Create(GameStateManager.Component.GameObject, new GSActionPhase());
					GameStateManager.Instance.SetCurrentState(transition);
					GameSoundManager.Instance?.GlobalAudioActor?.SetState("state_battle", "st_battlestate_loading_in");
				}
			}
		}

		protected override void OnStateSuspended()
		{
			base.OnStateSuspended();
			TeamSelectionUI.Cleanup();
			TeamSelectionUI.OnStartButtonClicked -= OnStartBattle;
			TeamSelectionUI.Pop();
		}
	}
}
