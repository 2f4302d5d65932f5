/*
 * Shows the settings menu as a game state whose controller is created with the state. Each resume
 * pushes the menu, sets the top bar and moves the detail camera in front of the shared minifig
 * room. Suspend destroys that room and pops the menu.
 */
using Ixtarex.Engine;
using Game.Components.UI;

namespace Game
{
    public class GSSettings : GameState
    {
        public SettingsMenuController SettingsMenu = new SettingsMenuController();

        public GSSettings()
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_SETTINGS;
            PointcutLocation = "Settings";
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();
           
            SettingsMenu.Push();

            SetupFreemiumBar();

            GameObject cameraPivot = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            if (cameraPivot != null)
            {
                GameObject room = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");
                // When the room is missing, the camera keeps its old position but is still swapped
                // in below.
                if (room != null)
                {
                    cameraPivot.WorldPosition = room.WorldPosition;
                    cameraPivot.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);
                }
                CameraDirector.PopCamera();
                CameraDirector.PushCamera(cameraPivot.GetComponent<CameraComponent>());
            }
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();

            // Destroys the room that resume created or reused; no camera is popped in this
            // suspend.
            MultiPurposeRoomController.Instance?.DestroyRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");

            SettingsMenu.Pop();
        }

        private void SetupFreemiumBar()
        {
            FreemiumBarController barController = FreemiumBarController.Instance;
            if (barController != null)
            {
                barController.TransitionTo(Localization.ENTRY.TAB_SETTINGS, FreemiumBarVisualState.Standard);
                // The home button notification is refreshed with the same Standard state used for
                // the transition.
                barController.UpdateHomeButtonNotification(FreemiumBarVisualState.Standard);
            }
        }
    }
}
