/*
 * Lets the player pick a minifig from a collection filtered by a role tag, with one store id
 * preselected, and reports the pick through OnMinifigSelected. Start pushes the menu hidden,
 * attaches to or adds the minifig details room, aims the preview camera and forwards the menu's
 * selection event. Resume re-adds a room that suspend destroyed, pushes the camera, animates the
 * menu in and refreshes the minifig list. Suspend releases the camera and an owned room; stop pops
 * the menu, destroys an owned room and detaches the forwarded handlers.
 */
using Ixtarex.Engine;
using Game.Components.UI;
using System;

namespace Game
{
    public class GSGuildMinifigCollection : GameState
    {
        /// <summary>
        /// GSGuildMinifigSharing subscribes to this before entering the state, then pops the state
        /// and applies the pick.
        /// </summary>
        public event Action<string, string> OnMinifigSelected;

        GuildMinifigCollectionMenuController mGuildMfCollectionUI;
        bool mRoomExternallyLoaded = false;
        private GameObject mCurrentRoom = null;

        public GSGuildMinifigCollection(string roleTag, string mfStoreId) : base()
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_GUILD_MFSHARE;
            mGuildMfCollectionUI = new GuildMinifigCollectionMenuController();
            // Both values are set before the menu is pushed at start.
            mGuildMfCollectionUI.FilterRoleTag = roleTag;
            mGuildMfCollectionUI.SelectedMinifigId = mfStoreId;
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
            mGuildMfCollectionUI.Push(null);
            mGuildMfCollectionUI.Hide(false, null);

            // Unlike the other guild states, the room and camera are set up at start, while
            // the suspend tears them down and the resume sets them up again.
            GameObject minifig_details_camera = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            if (minifig_details_camera != null)
            {
                mCurrentRoom = MultiPurposeRoomController.Instance.GetRoom("Templates/Rooms/MinifigDetailsRoomContents.tx") as GameObject;
                // Any room found at start counts as external, because this state has not added one
                // yet.
                if (mCurrentRoom != null)
                {
                    mRoomExternallyLoaded = true;
                }
                else
                {
                    mCurrentRoom = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx") as GameObject;
                }

                minifig_details_camera.WorldPosition = mCurrentRoom.WorldPosition;
                minifig_details_camera.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);
                CameraDirector.PopCamera();
                CameraDirector.PushCamera(minifig_details_camera.GetComponent<CameraComponent>());
            }
            // Adds the handlers this event holds at this moment to the menu's event, so listeners
            // must subscribe before the state starts; handlers added later are not forwarded.
            mGuildMfCollectionUI.OnMinifigSelected += OnMinifigSelected;
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();
            mGuildMfCollectionUI.Pop();
            if (!mRoomExternallyLoaded)
            {
                DestroyCurrentRoom();
            }
            // Removes the same delegate that start added, as long as no subscriptions changed in
            // between.
            mGuildMfCollectionUI.OnMinifigSelected -= OnMinifigSelected;
        }

        void DestroyCurrentRoom()
        {
            if (mCurrentRoom != null)
            {
                MultiPurposeRoomController.Instance.DestroyRoom(mCurrentRoom);
                mCurrentRoom = null;
            }
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();
            GameObject minifig_details_camera = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            if (minifig_details_camera != null)
            {
                // After a suspend destroyed an owned room the field is null and a fresh room is
                // added; an external room is kept and reused.
                if (mCurrentRoom == null)
                {
                    mCurrentRoom = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx") as GameObject;
                }
                minifig_details_camera.WorldPosition = mCurrentRoom.WorldPosition;
                minifig_details_camera.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);
                // No pop before this push, because suspend already popped the camera.
                CameraDirector.PushCamera(minifig_details_camera.GetComponent<CameraComponent>());
            }
            mGuildMfCollectionUI.AnimatePush(null);
            // The list is refreshed on each resume.
            mGuildMfCollectionUI.RefreshAllMinifigs();
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();
            mGuildMfCollectionUI.AnimatePop();
            // Pops the preview camera and destroys the room, unless it was loaded
            // externally.
            CameraDirector.PopCamera();
            if (!mRoomExternallyLoaded)
            {
                DestroyCurrentRoom();
            }
        }
    }
}
