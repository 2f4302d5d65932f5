/*
 * Shows one guild's management screen as a game state, with the guild handed to the menu at
 * construction. Start pushes the menu hidden and listens for leaving the guild. Each resume
 * updates the header bar, attaches to or adds the shared minifig details room, moves the preview
 * camera onto it and animates the menu in. Suspend cleans the menu up before animating it out;
 * stop destroys the room only if this state added it. Leaving the guild pops this state when it is
 * topmost.
 */
using Ixtarex.Engine;
using Game.Components.UI;

namespace Game
{
    public class GSGuildManage : GameState
    {
        GuildManageMenuController mGuildManageUI;
        /// <summary>
        /// Set when the room was found rather than added, so stop does not destroy it.
        /// </summary>
        bool mRoomExternallyLoaded = false;
        private GameObject mCurrentRoom = null;

        public GSGuildManage(GuildData guild)
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_GUILD_DETAILS;

            mGuildManageUI = new GuildManageMenuController();
            mGuildManageUI.SetGuild(guild);
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            mGuildManageUI.Push(null);
            mGuildManageUI.Hide(false, null);
            mGuildManageUI.OnLeaveGuild += OnLeaveSelected;
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();
            FreemiumBarController controller = FreemiumBarController.Instance;
            if (controller != null)
            {
                controller.TransitionTo(Localization.GUILDS.GUILDS_TITLE, FreemiumBarVisualState.Standard, new Components.UI.FreemiumBarElementType[] { });
            }

            GameObject minifig_details_camera = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            if (minifig_details_camera != null)
            {
                GameObject existing_room = MultiPurposeRoomController.Instance.GetRoom("Templates/Rooms/MinifigDetailsRoomContents.tx") as GameObject;
                // A found room that differs from the one already held is adopted and marked
                // external. Example: on the first resume with the room already present,
                // mCurrentRoom is null, so it is adopted. If GetRoom then returns that held room
                // on the next resume, the else branch runs and the flag stays true.
                if(existing_room != null && existing_room != mCurrentRoom)
                {
                    mCurrentRoom = existing_room;
                    mRoomExternallyLoaded = true;
                }
                else
                {
                    mCurrentRoom = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx") as GameObject;
                }

                // Places the camera at a fixed offset from wherever the room sits.
                minifig_details_camera.WorldPosition = mCurrentRoom.WorldPosition;
                minifig_details_camera.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);
                // Pop then push replaces the top camera instead of adding one per resume.
                CameraDirector.PopCamera();
                CameraDirector.PushCamera(minifig_details_camera.GetComponent<CameraComponent>());
            }

            mGuildManageUI.AnimatePush(null);
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();
            mGuildManageUI.CleanupAndDispose();
            mGuildManageUI.AnimatePop();    
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            if (!mRoomExternallyLoaded)
            {
                DestroyCurrentRoom();
            }
            mGuildManageUI.OnLeaveGuild -= OnLeaveSelected;
        }

        void DestroyCurrentRoom()
        {
            if (mCurrentRoom != null)
            {
                MultiPurposeRoomController.Instance.DestroyRoom(mCurrentRoom);
                mCurrentRoom = null;
            }
        }

        void OnLeaveSelected()
        {
            PopIfTopmost();
        }
    }
}
