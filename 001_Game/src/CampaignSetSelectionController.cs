/*
 * Loads one set's model by store id under this object and moves the selection camera between its
 * starting pose and a camera point inside that set. SpawnLegoSet looks up the set's template and
 * starts an asynchronous load with a spinner. OnLoadComplete stores the result, places it at its
 * LoadoutOffset child and raises OnSetCreated. TransitionIntoSets saves the camera pose and tweens
 * to the set, and TransitionOutOfSets tweens back to the saved pose.
 */
using Ixtarex.Engine;
using Game.Components.UI;
using System;
using Common;

namespace Game
{
    [Component("Set/Campaign Set Selection Controller", false)]
	internal class CampaignSetSelectionController : Component
	{
		public event Action<GameObject> OnSetCreated;
		private string mCurrentSetStoreId;
		private GameObject mCurrentSet;
		private Transform mOriginalCameraTransform;
		private AsyncGameObjectLoader mAsyncGameObjectLoader;

		public float TweenLengthInSeconds
		{
			get;
			set;
		}

		public CameraComponent MinifigSelectionCamera =>
			MultiPurposeRoomController.Instance
				.GetOrAddRoom(CampaignManagerComponent.Instance.SelectionRoomTemplate)
				.GetChildByName("Minifig Selection Camera").GetComponent<CameraComponent>();

		public string CurrentSetStoreId
		{
			get { return mCurrentSetStoreId; }
		}

		public GameObject CurrentLegoSet
		{
			get { return mCurrentSet; }
		}

		private bool isInSetMode = false;

		private bool hasSetOriginalCameraTransform  = false;
		/// <summary>
		/// Null when no GameApplication exists; otherwise the world's active instance.
		/// </summary>
		public static CampaignSetSelectionController Instance
		{
			get
			{
				GameApplication instance = GameApplication.Instance;
				CampaignSetSelectionController activeComponent;
				if (instance == null)
				{
					activeComponent = null;
				}
				else
				{
					activeComponent = instance.World.GetActiveComponent<CampaignSetSelectionController>();
				}
				return activeComponent;
			}
		}

		/// <summary>
		/// Clears the store id, destroys the loaded set and cancels any load still in flight.
		/// </summary>
		public void DestroyCurrentLegoSet()
        {
			mCurrentSetStoreId = string.Empty;
			if (mCurrentSet != null)
			{
				mCurrentSet.Destroy();
				mCurrentSet = null;
			}
			mAsyncGameObjectLoader?.Cancel();
			mAsyncGameObjectLoader = null;
		}

		public void SpawnLegoSet(string legoSetStoreId)
		{
			if (mCurrentSet != null)
			{
				DestroyCurrentLegoSet();
			}
			// The new id is kept even if no template is found below, so CurrentSetStoreId reports
			// it while no set is shown.
			mCurrentSetStoreId = legoSetStoreId;

			var setItem = GameDatabase.Instance.TryGetSetItem(mCurrentSetStoreId);

			string template = setItem?.SetTemplate;

			if (template != null)
			{
				GameObject parent = GameObject;
				// A load started earlier is cancelled even when no set was loaded yet, so only the
				// latest request stays pending.
				mAsyncGameObjectLoader?.Cancel();

				mAsyncGameObjectLoader = DLCManager.Instance.LoadGameObject(parent, template, CreateOptions.None, MakeSpinnerForAsyncSetLoad(parent), OnLoadComplete
					);
			}
			else
            {
				LogUtils.Error("No set found for " + mCurrentSetStoreId + ".");
			}
        }

		static private Spinner MakeSpinnerForAsyncSetLoad(GameObject parent)
		{
			var screenSize = GameApplication.Instance.World.GetUIScreenSize();
			// The spinner sits at 70% of the UI width and 40% of its height, e.g. (1344, 432) on a
			// 1920x1080 screen.
			var normalizedPos = new Vector2(screenSize.X * 0.7f, screenSize.Y * 0.4f);
			return new Spinner("Menus/images/loadscreens/rocket_spinner.png", normalizedPos, 0.5f);
		}


		private void OnLoadComplete(GameObject newSet)
		{
			mCurrentSet = newSet;
			mAsyncGameObjectLoader = null;

			// A null result, or one whose Path is "unrooted", is stored but neither placed nor
			// announced.
			if (mCurrentSet != null && mCurrentSet.Path != "unrooted")
			{
				Transform worldTransform = mCurrentSet.GetChildByName("LoadoutOffset").WorldTransform;
				mCurrentSet.WorldTransform = worldTransform;
				OnSetCreated?.Invoke(newSet);
			}
		}
		
		public void TransitionIntoSets()
		{
			// can not tween into set mode without a set yet
			if(mCurrentSet != null)
			{
				// The pose is captured only on the first entry, so leaving set mode returns to the
				// camera's position from before that entry.
				mOriginalCameraTransform = hasSetOriginalCameraTransform ? mOriginalCameraTransform : MinifigSelectionCamera.GameObject.WorldTransform;
				hasSetOriginalCameraTransform = true;
				isInSetMode = true;
				MoveCamToCurrentSet();
			}
		}
		public void MoveCamToCurrentSet(bool immediate = false)
		{
			// Outside set mode this defers to TransitionIntoSets, which re-enters with a tweened
			// move, or does nothing when no set is loaded.
			if(!isInSetMode)
            {
				TransitionIntoSets();
				return;
            }

			if (mCurrentSet != null && isInSetMode)
			{
				GameObject childByName = mCurrentSet.GetChildByName("Set Selection Camera");
				if (childByName != null)
				{
					if(immediate)
                    {
						MinifigSelectionCamera.GameObject.WorldTransform = childByName.WorldTransform;
                    }
                    else
                    {
						MinifigSelectionCamera.GameObject.GetOrAddComponent<TweenTransformAction>().StartTween(
							new TweenTransform(MinifigSelectionCamera.GameObject.WorldTransform),
							new TweenTransform(childByName.WorldTransform), 
							TweenLengthInSeconds, 
							OnTweenInComplete, 
							QuadraticEaseInOut);
                    }
				}
			}
		}

		/// <summary>
		/// Eases t over 0..1 with halves meeting at 0.5; t=0.25 gives 0.125 and t=0.75 gives 0.875.
		/// </summary>
		private float QuadraticEaseInOut(float t)
			=> t < 0.5 ? 2 * t * t : -1 + (4 - 2 * t) * t;

		public void TransitionOutOfSets()
        {
			// Does nothing unless in set mode, so the tween back only runs after
			// TransitionIntoSets stored a pose.
			if(isInSetMode)
            {
				isInSetMode = false;
				MinifigSelectionCamera.GameObject.GetOrAddComponent<TweenTransformAction>().StartTween(
					new TweenTransform(MinifigSelectionCamera.GameObject.WorldTransform),
					new TweenTransform(mOriginalCameraTransform),
					TweenLengthInSeconds,
					OnTweenOutComplete,
					QuadraticEaseInOut);
            }
        }

		private void OnTweenInComplete()
        {

        }

		private void OnTweenOutComplete()
        {

        }
	}
}
