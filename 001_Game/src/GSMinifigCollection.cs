/*
 * Game state for the minifig collection screen, driving a MinifigCollectionMenuController. Resume
 * sets the freemium bar, pushes and refreshes the menu, places the details camera at a fixed
 * offset from the minifig details room and makes it the active camera, then starts tutorials and
 * sets the audio state. Suspend pops the menu and the camera and destroys that room.
 */
using Common;
using Game.Components.UI;
using Game.Components.UI.Data;
using Game.Localization;
using Ixtarex.Engine;
using Ixtarex.Util;
using UserInterface;

namespace Game
{
	public class GSMinifigCollection : GameState
	{
		/// <summary>
		/// One controller serves the whole life of the state and is reused across suspend and
		/// resume.
		/// </summary>
		private MinifigCollectionMenuController mController = new MinifigCollectionMenuController();

		public GSMinifigCollection()
		{
			PointcutLocation = "Minifigs";
			TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_MINIFIG_COLLECTION;
		}

		public void ShowMinifigDetails(string storeId)
		{
			mController.ShowMinifigDetails(storeId);
		}

		protected override void OnStateSuspended()
		{
			mController.Pop();

			CameraDirector.PopCamera();
			// Same template path the resume step passes to GetOrAddRoom, so each resume asks for
			// the room again after it is destroyed here.
			MultiPurposeRoomController.Instance?.DestroyRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");

			base.OnStateSuspended();
		}

		protected override void OnStateStarted()
		{
			TutorialManager.Instance.CheckAndLoadTutorial(RequiredScreen.MinifigCollection, true, null);
		}

		protected override void OnStateResumed()
		{
			SetupFreemiumBar();

			mController.AnimatePush();
			mController.RefreshAllMinifigs();
			mController.AnimateInAllItems();
		
			GameObject camera = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");

			if (camera != null)
			{
				camera.WorldPosition = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx").WorldPosition;
				// The same fixed offset from the room origin is used in GSMinifigDetails, so both
				// screens frame the room the same way.
				camera.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);

				// Popping before pushing replaces the top camera instead of stacking another one
				// on each resume.
				CameraDirector.PopCamera();
				CameraDirector.PushCamera(camera.GetComponent<CameraComponent>());
			}

			TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.MinifigCollection);

			GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_minifigs");

			base.OnStateResumed();
		}

		private void SetupFreemiumBar()
		{
			FreemiumBarController freemiumBarController = FreemiumBarController.Instance;

			if (freemiumBarController != null)
			{
				// The hide list holds one element of the enum's default value.
				freemiumBarController.TransitionTo(ENTRY.MINIFIGS_TITLE, FreemiumBarVisualState.Standard, new FreemiumBarElementType[1]);
				freemiumBarController.UpdateHomeButtonNotification(FreemiumBarVisualState.Standard);
			}
		}
	}
}
