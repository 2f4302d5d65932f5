/*
 * Runs the guild search screen. It pushes the search menu, positions the minifig details camera at
 * the details room, and pops itself when the player joins a guild. The room is reused if it
 * already exists, and in that case it is left in place on stop.
 */
using Ixtarex.Engine;
using Game.Components.UI;
using Game.Localization;

namespace Game
{
	public class GSGuildSearch : GameState
	{
		private GuildSearchMenuController mGuildSearchUI;

		
		/// <summary>
		/// True when the details room already existed at start; stop then leaves it alone instead
		/// of destroying it.
		/// </summary>
		private bool mRoomExternallyLoaded = false;
		
		private GameObject mCurrentRoom = null;
		
		public GSGuildSearch()
		{
			mGuildSearchUI = new GuildSearchMenuController();
			
		    TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_GUILD_SEARCH;
		}
		
		protected override void OnStateUpdated()
		{
		    base.OnStateUpdated();
        }

		protected override void OnStateStarted()
		{
		    base.OnStateStarted();
		    
		    mGuildSearchUI.Push();
		    mGuildSearchUI.Hide(false); // State States manage this to avoid a flash
		    
		    GameObject cameraObj = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
		    if (cameraObj != null)
		    {
		        mCurrentRoom = MultiPurposeRoomController.Instance.GetRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");
		        if (mCurrentRoom != null)
		        {
		            mRoomExternallyLoaded = true;
		        }
		        else
		        {
		            mCurrentRoom = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");
		        }
		   
		        // The camera sits at the room's position plus a fixed offset. The room and camera
		        // are touched only when the camera object is found.
		        cameraObj.WorldPosition = mCurrentRoom.WorldPosition;
		        cameraObj.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);
		        
		        // Popping before pushing swaps the top camera rather than stacking a new one.
		        CameraDirector.PopCamera();
		        CameraDirector.PushCamera(cameraObj.GetComponent<CameraComponent>());
		    }
		    
		    mGuildSearchUI.OnJoinSelected += OnJoinSelected;
		}
		
		protected override void OnStateResumed()
		{
		    base.OnStateResumed();
		    
		    var freemiumBar = FreemiumBarController.Instance;
		    
		    if (freemiumBar != null)
		        freemiumBar.TransitionTo(GUILDS.SEARCH_TITLE, FreemiumBarVisualState.Standard);

		    mGuildSearchUI.AnimatePush();
		}
		
		protected override void OnStateSuspended()
		{
		    base.OnStateSuspended();
		    
		    mGuildSearchUI.AnimatePop();
		}
		
		protected override void OnStateStopped()
		{
		    base.OnStateStopped();
		    mGuildSearchUI.Pop();
		    
		    if (!mRoomExternallyLoaded)
		        DestroyCurrentRoom();
		    
		    mGuildSearchUI.OnJoinSelected -= OnJoinSelected;
		}
		
		private void DestroyCurrentRoom()
		{
			if(mCurrentRoom != null)
			{
			    MultiPurposeRoomController.Instance.DestroyRoom(mCurrentRoom);
			    mCurrentRoom = null;
			}
		}
		
		private void OnJoinSelected(GuildData guild)
		{
		    // Leaves the search screen only if this state is still the topmost one.
		    PopIfTopmost();
		}
	}
}
