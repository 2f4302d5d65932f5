/*
 * Game state for one minifig's detail screen. It browses within the store ids of a filtered list
 * and can open the rank-up panel right away. Each resume pushes and initializes the details
 * controller from mInitialStoreId. Each suspend writes the controller's current id back there
 * before popping the controller and destroying its room, so returning shows the last viewed
 * minifig. ResetDetails swaps in a new controller while the state stays active, and controller
 * modifications are re-raised through OnMinifigModified.
 */
using Common;
using Game.Components.UI;
using Game.Components.UI.Data;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;
using UserInterface;

namespace Game
{
	public class GSMinifigDetails : GameState
	{
		MinifigDetailsMenuController MinifigDetails { get; set; } = new MinifigDetailsMenuController();
		public event System.Action OnMinifigModified;

		/// <summary>
		/// Stays set after it is used, so every resume reopens the rank-up panel, not only the
		/// first one.
		/// </summary>
		bool mOpenRankup = false;
		string mInitialStoreId = string.Empty;
		List<CollectionMinifigUIData> mFilteredListData = new List<CollectionMinifigUIData>();

		public GSMinifigDetails(string storeId, List<CollectionMinifigUIData> mfList, bool openRankupImmediately = false)
		{
			mInitialStoreId = storeId;
			mFilteredListData = mfList;
			mOpenRankup = openRankupImmediately;
			// Relays the controller's event, so subscribers to this state keep receiving it when
			// ResetDetails replaces the controller.
			MinifigDetails.OnMinifigModified += OnMinifigTrigger;

			TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_MINIFIG_DETAILS;
		}

		public void ResetDetails(string storeId, List<CollectionMinifigUIData> mfList, bool openRankupImmediately = false)
		{
			SetupFreemiumBar();

			// The old controller is popped and its room destroyed before the replacement is
			// created and pushed.
			MinifigDetails.PopIfTopmost();
			MinifigDetails.DestroyYourRoom();

			MinifigDetails = new MinifigDetailsMenuController();
			mInitialStoreId = storeId;
			mFilteredListData = mfList;
			mOpenRankup = openRankupImmediately;

			MinifigDetails.OnMinifigModified += OnMinifigTrigger;

			MinifigDetails.Push();
			// The controller receives only the store ids from the list, in list order.
			MinifigDetails.Init(mInitialStoreId, mFilteredListData.Select(data => data.StoreId).ToList());
			MinifigDetails.AnimateInElements();

			if (mOpenRankup)
			{
				MinifigDetails.OpenPanel(MinifigDetailsMenuController.PanelType.RankUp, true, false);
			}
		}

		protected override void OnStateResumed()
		{
			base.OnStateResumed();
			SetupFreemiumBar();

			GameObject camera = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");

			if (camera != null)
			{
				var mfDetailsRoom = MultiPurposeRoomController.Instance.GetOrAddRoom(MultiPurposeRoomController.Instance.MinifigRoomTemplate);

				camera.WorldPosition = mfDetailsRoom.WorldPosition;
				camera.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);

				CameraDirector.PopCamera();
				CameraDirector.PushCamera(camera.GetComponent<CameraComponent>());
			}

			MinifigDetails.Push();
			MinifigDetails.Init(mInitialStoreId, mFilteredListData.Select(data => data.StoreId).ToList());
			MinifigDetails.AnimateInElements();

			if (mOpenRankup)
			{
				MinifigDetails.OpenPanel(MinifigDetailsMenuController.PanelType.RankUp, true, false);
			}

			GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_minifigs");
		}

		protected override void OnStateSuspended()
		{
			base.OnStateSuspended();
			// Saved before popping so the next resume restores the minifig that was showing.
			mInitialStoreId = MinifigDetails.CurrentId;

			MinifigDetails.PopIfTopmost();
			MinifigDetails.DestroyYourRoom();
		}

		private void SetupFreemiumBar()
		{
			// The hide list holds one element of the enum's default value.
			FreemiumBarElementType[] elementsToHide = new FreemiumBarElementType[1];
			FreemiumBarController freemiumBarController = FreemiumBarController.Instance;

			if (freemiumBarController != null)
			{
				freemiumBarController.TransitionTo(FreemiumBarVisualState.Standard, elementsToHide);
				freemiumBarController.UpdateHomeButtonNotification(FreemiumBarVisualState.Standard);
			}
		}

		void OnMinifigTrigger()
		{
			// The null-conditional call covers the case where nobody has subscribed.
			OnMinifigModified?.Invoke();
		}
	}
}
