/*
 * Runs the guild minifig sharing screen as a game state. Start pushes the menu hidden and listens
 * for a request to add a minifig; resume sets the header bar, attaches to or adds the minifig
 * details room, aims the preview camera and animates the menu in. Suspend cleans the menu up and
 * animates it out. A request opens GSGuildMinifigCollection for the given role tag, and the
 * minifig picked there is written back into this menu. Stop destroys the room only when this state
 * added it.
 */
using Ixtarex.Engine;
using Game.Components.UI;

namespace Game
{
    public class GSGuildMinifigSharing : GameState
    {
        GuildMinifigSharingMenuController mGuildMfSharingUI;
        bool mRoomExternallyLoaded = false;
        private GameObject mCurrentRoom = null;

        public GSGuildMinifigSharing()
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_GUILD_MF_COLLECTION;
            mGuildMfSharingUI = new GuildMinifigSharingMenuController();
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            mGuildMfSharingUI.Push(null);
            mGuildMfSharingUI.Hide(false, null);
            mGuildMfSharingUI.OnAddMinifig += OnAddMinifig;
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();

            FreemiumBarController controller = FreemiumBarController.Instance;
            if (controller != null)
            {
                controller.TransitionTo("Guild Interactions", FreemiumBarVisualState.Standard, new Components.UI.FreemiumBarElementType[] { });
            }
            GameObject minifig_details_camera = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            if (minifig_details_camera != null)
            {
                // A room this state added is not counted as external, so finding it again on a
                // later resume does not set the flag; once external, the flag stays set.
                GameObject ownRoom = mRoomExternallyLoaded ? null : mCurrentRoom;
                mCurrentRoom = MultiPurposeRoomController.Instance.GetRoom("Templates/Rooms/MinifigDetailsRoomContents.tx") as GameObject;
                if (mCurrentRoom != null && mCurrentRoom != ownRoom)
                {
                    mRoomExternallyLoaded = true;
                }
                else
                {
                    mCurrentRoom = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx") as GameObject;
                }

                minifig_details_camera.WorldPosition = mCurrentRoom.WorldPosition;
                minifig_details_camera.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);
                // Replaces the top camera instead of pushing another on each resume.
                CameraDirector.PopCamera();
                CameraDirector.PushCamera(minifig_details_camera.GetComponent<CameraComponent>());
            }
            mGuildMfSharingUI.AnimatePush(null);
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();
            mGuildMfSharingUI.Cleanup();
            mGuildMfSharingUI.AnimatePop();
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            if (!mRoomExternallyLoaded)
            {
                DestroyCurrentRoom();
            }
            else
            {
                // Drops the reference to an external room without destroying it.
                mCurrentRoom = null;
            }
            mGuildMfSharingUI.OnAddMinifig -= OnAddMinifig;
        }

        void DestroyCurrentRoom()
        {
            if (mCurrentRoom != null)
            {
                MultiPurposeRoomController.Instance.DestroyRoom(mCurrentRoom);
                mCurrentRoom = null;
            }
        }

        void OnAddMinifig(string roleTag, string selectedMfStoreId)
        {
            // Builds a new collection state for each request, preselecting the current store id.
            GSGuildMinifigCollection guildMfCollection = new GSGuildMinifigCollection(roleTag, selectedMfStoreId);
            // Subscribed before GoToState because the collection state forwards only the handlers
            // present when it starts. On a pick, the collection state is popped first, then the
            // chosen store id and role are given to this menu.
            guildMfCollection.OnMinifigSelected += (string mfStoreId, string role) =>
            {
                guildMfCollection.PopIfTopmost();
                mGuildMfSharingUI.SetYourMinifig(mfStoreId, role);
            };

            GameStateManager.Instance.GoToState<GSGuildMinifigCollection>(guildMfCollection);
        }
    }
}
