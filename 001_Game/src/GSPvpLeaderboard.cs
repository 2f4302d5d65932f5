/*
 * Shows the PvP leaderboard as a game state whose menu controller is built once in the
 * constructor. Start pushes the menu and hide is called on it. Each resume sets the top bar,
 * places the detail camera in front of the shared minifig room and animates the menu in. Suspend
 * undoes the camera and room, and stop pops the menu.
 */
using Ixtarex.Engine;
using Game.Components.UI;

namespace Game
{
    public class GSPvpLeaderboard : GameState
    {
        PvpLeaderboardMenuController PvpLeaderboardUI;

        public GSPvpLeaderboard()
        {
            PvpLeaderboardUI = new PvpLeaderboardMenuController();

            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_PVP_LEADERBOARD;
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();

            PvpLeaderboardUI.Push();
            PvpLeaderboardUI.Hide(false);
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();

            FreemiumBarController barController = FreemiumBarController.Instance;
            if (barController != null)
            {
                barController.TransitionTo(Localization.PVP.LEADERBOARD_TITLE, Localization.PVP.LEADERBOARD_SUBTITLE, FreemiumBarVisualState.Standard, null, FreemiumBarElementType.PvPCurrency);
            }

            GameObject cameraPivot = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            if (cameraPivot != null)
            {
                cameraPivot.WorldPosition = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx").WorldPosition;
                // The camera sits at a fixed offset from the room origin; GSResourceFinder and
                // GSSettings use the same offset.
                cameraPivot.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);

                // The current camera is popped before this one is pushed, and suspend pops it
                // again, so the camera stack depth is restored across a resume/suspend pair.
                CameraDirector.PopCamera();
                CameraDirector.PushCamera(cameraPivot.GetComponent<CameraComponent>());
            }

            PvpLeaderboardUI.AnimatePush();
        }

        protected override void OnStateSuspended()
        {
            CameraDirector.PopCamera();
            // Removes the room that resume created or reused, after the camera looking at it has
            // been popped.
            MultiPurposeRoomController.Instance?.DestroyRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");

            base.OnStateSuspended();

            PvpLeaderboardUI.AnimatePop();
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();

            PvpLeaderboardUI.Pop();
        }
    }
}
