/*
 * Runs the guild creation screen as a game state. Start pushes the menu hidden and listens for a
 * created guild. Each resume sets the header bar, finds or adds the shared minifig details room,
 * aims the preview camera at it and animates the menu in. Suspend only animates the menu out; stop
 * pops the menu, unsubscribes and destroys the room only when this state added it.
 */
using Ixtarex.Engine;
using Game.Components.UI;

namespace Game
{
    public class GSGuildCreate : GameState
    {
        GuildCreateMenuController mGuildCreateUI;
        /// <summary>
        /// True when the room came from elsewhere, so stop leaves it in place instead of destroying
        /// it.
        /// </summary>
        bool mRoomExternallyLoaded = false;
        private GameObject mCurrentRoom = null;

        public GSGuildCreate()
        {
            mGuildCreateUI = new GuildCreateMenuController();
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_GUILD_CREATE;
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            mGuildCreateUI.Push(null);
            mGuildCreateUI.Hide(false, null);
            mGuildCreateUI.OnCreateGuild += OnCreateSelected;
        }

        protected override void OnStateResumed()
        {
            FreemiumBarController controller = FreemiumBarController.Instance;
            if (controller != null)
            {
                controller.TransitionTo(Localization.GUILDS.CREATE_TITLE, FreemiumBarVisualState.Standard, new Components.UI.FreemiumBarElementType[] { });
            }

            GameObject minifig_details_camera = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            if (minifig_details_camera != null)
            {
                // A room this state added is not counted as external, and once the flag is set
                // this is null so a found room keeps counting as external. Example: the first
                // resume finds no room and adds one (flag false); if GetRoom later returns that
                // same room, it equals ownRoom and the flag stays false.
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

                // The camera sits at a fixed offset from the room's position, so it follows
                // wherever the room is placed.
                minifig_details_camera.WorldPosition = mCurrentRoom.WorldPosition;
                minifig_details_camera.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);
                // Popping before pushing swaps the top camera rather than stacking another one on
                // every resume.
                CameraDirector.PopCamera();
                CameraDirector.PushCamera(minifig_details_camera.GetComponent<CameraComponent>());
            }
            
            mGuildCreateUI.AnimatePush(null);
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();
            mGuildCreateUI.AnimatePop();
        }

        protected override void OnStateStopped()
        {
            mGuildCreateUI.Pop();
            if (!mRoomExternallyLoaded)
            {
                DestroyCurrentRoom();
            }
            mGuildCreateUI.OnCreateGuild -= OnCreateSelected;
        }

        void DestroyCurrentRoom()
        {
            if (mCurrentRoom != null)
            {
                MultiPurposeRoomController.Instance.DestroyRoom(mCurrentRoom);
                mCurrentRoom = null;
            }
        }

        void OnCreateSelected(GuildData newGuild)
        {
            // Leaves the screen once a guild is created, but only if this state is on top.
            PopIfTopmost();
        }
    }
}
