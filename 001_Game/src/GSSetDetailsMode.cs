/*
 * Game state for one set's details screen. Starting it builds the details room, pushes the room's
 * camera and creates the menu controller. Resuming shows the freemium bar, re-enables the room,
 * pushes the camera again, pushes and initializes the menu, and may open a panel once. Suspending
 * saves the id the menu shows, so the next resume reopens on that set. Stopping pops the camera,
 * destroys the room and pops the menu.
 */
using Ixtarex.Engine;
using Game.Components.UI;
using System.Linq;
using UserInterface;

namespace Game
{
    public class GSSetDetailsMode : GameState
	{
		public GameObject SetDetailsRoomContents;

		public GameObject UnboxingBox { get => SetDetailsRoomContents.GetChildByName("unboxing_box"); }

		private LegoSetManagerComponent mLegoSetManager => LegoSetManagerComponent.Instance;
		private string mLegoSetStoreId = string.Empty;
		/// <summary>
		/// forcePanelOpen makes only the first resume open a panel chosen from the set's lock and
		/// rank state.
		/// </summary>
		public GSSetDetailsMode(string storeId, bool forcePanelOpen)
		{
			mLegoSetStoreId = storeId;
			mOpenPanelImmediate = forcePanelOpen;
			TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_SET_DETAILS;
		}

		private bool mOpenPanelImmediate = false;

		private SetDetailsMenuController mDetailsMenuController;

		/// <summary>
		/// Does nothing before OnStateStarted creates the menu controller or after OnStateStopped
		/// clears it.
		/// </summary>
		public void AnimateFromBuild(Vector2 position)
		{
			mDetailsMenuController?.AnimateFromBuild(position);
		}

		protected override void OnStateStarted()
		{
			base.OnStateStarted();
			// The room is built only when none was assigned before the state started.
			if(SetDetailsRoomContents == null)
			{
				SetDetailsRoomContents = MultiPurposeRoomController.Instance.GetOrAddRoom(null, mLegoSetManager.SetDetailsRoomTemplate);
			}
			// Set up our own camera
			CameraDirectorComponent.Instance.PushCamera(SetDetailsRoomContents.GetChildByName("Camera").GetComponent<CameraComponent>());
			
			mDetailsMenuController = new SetDetailsMenuController();
		}

		protected override void OnStateStopped()
		{
			base.OnStateStopped();
			CameraDirectorComponent.Instance?.PopCamera();
			MultiPurposeRoomController.Instance?.DestroyRoom(mLegoSetManager.SetDetailsRoomTemplate);
			SetDetailsRoomContents = null;
			mDetailsMenuController.Pop();
			mDetailsMenuController = null;
		}

		protected override void OnStateUpdated()
		{
			base.OnStateUpdated();
		}

		protected override void OnStateResumed()
		{
			base.OnStateResumed();
			
			SetupFreemiumBar();

			if (SetDetailsRoomContents != null)
			{
				SetDetailsRoomContents.Enabled = true;
			}
			CameraDirectorComponent.Instance.PushCamera(SetDetailsRoomContents.GetChildByName("Camera").GetComponent<CameraComponent>());
			
			mDetailsMenuController.Push(new MenuPushParams(true));
			// The menu gets the current id plus every set's store id from the database, in the
			// order the database returns them.
			mDetailsMenuController.Init(mLegoSetStoreId, GameDatabase.Instance.TryGetAllSetItems().Select(set => set.StoreId).ToList());
			if (mOpenPanelImmediate)
            {
				// forcing a panel open immediately, recent build
				// go straight to build set if not owned
				if(mLegoSetManager.IsLegoSetLocked(mLegoSetStoreId))
                {
					mDetailsMenuController.OpenPanel(SetDetailsMenuController.PanelType.BuildSet, true, false);
                }
				// else go to upgrade set if able
				else if(mLegoSetManager.IsLegoSetRankable(mLegoSetStoreId))
                {
					mDetailsMenuController.OpenPanel(SetDetailsMenuController.PanelType.UpgradeSet, true, false);
				}
                else
                {
					mDetailsMenuController.OpenPanel(SetDetailsMenuController.PanelType.Description, true, false);
				}
			}
			mOpenPanelImmediate = false; // keep this set to false for anytime past this initial set post recent build
			
			GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_sets");
		}

		protected override void OnStateSuspended()
		{
			base.OnStateSuspended();
			// Saves the menu's current id, which may differ from the starting id, so the next
			// resume reopens on it.
			mLegoSetStoreId = mDetailsMenuController.CurrentId;
			mDetailsMenuController.PopIfTopmost();
		}

		/// <summary>
		/// Sets the title, shows only the soft-currency element, and skips everything if no bar
		/// exists.
		/// </summary>
		private void SetupFreemiumBar()
		{
			string title = Localization.ENTRY.SET_DETAILS_TITLE;
			FreemiumBarElementType[] visibleElements =
			{
				FreemiumBarElementType.SoftCurrency
			};

			FreemiumBarController freemiumBar = FreemiumBarController.Instance;
			if (freemiumBar != null)
			{
				freemiumBar.TransitionTo(
					title, FreemiumBarVisualState.Standard, visibleElements);
				freemiumBar.UpdateHomeButtonNotification(FreemiumBarVisualState.Standard);
				freemiumBar.Visible = true;
			}
		}
	}
}
