/*
 * Game state for the quests activities menu. On resume it pushes the menu, sets up the freemium
 * bar, places the minifig details camera relative to its room, sets the menu audio state, listens
 * to the DailyLogin time checker so the menu refreshes when it elapses, and updates achievements.
 * On suspend it undoes this: it unsubscribes, destroys the room, then pops and cleans up the menu.
 * Each state update is passed on to the menu.
 */
using System.Collections.Generic;
using Common;
using Game.Components.UI;
using Ixtarex.Engine;

namespace Game
{
    public class GSActivities : GameState
    {
        /// <summary>
        /// Created with the state and reused across every resume and suspend.
        /// </summary>
        public ActivitiesMenuController ActivitiesMenu = new ActivitiesMenuController();

        public GSActivities()
        {
            PointcutLocation = "Quests";
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_QUEST;
        }

        public void GotoScreen(ActivitiesMenuController.Screen screen)
        {
            ActivitiesMenu.GoToScreen(screen);
        }

        protected override void OnStateResumed()
        {
            base.OnStateResumed();
            ActivitiesMenu.Push(null);
            SetupFreemiumBar();

            GameObject minifigCameraContainer = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            // The camera is switched only if the container exists; the room offset applies only if
            // the room can be obtained, and otherwise the camera keeps its current position.
            if (minifigCameraContainer != null)
            {
                var room = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");
                if (room != null)
                {
                    minifigCameraContainer.WorldPosition = room.WorldPosition;
                    // A fixed offset added after the camera is placed at the room's world
                    // position.
                    minifigCameraContainer.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);
                }
                // Replaces the top camera on the director's stack rather than adding another one.
                CameraDirector.PopCamera();
                CameraDirector.PushCamera(minifigCameraContainer.GetComponent<CameraComponent>());
            }

            GameSoundManager.Instance.GlobalAudioActor.SetState("state_menu_location", "state_quests");

            var dailyRefreshTimeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("DailyLogin");
            // Removing before adding keeps one subscription even if the state resumes several
            // times without suspending.
            dailyRefreshTimeChecker.ElapsedNotification -= OnDailyRefresh;
            dailyRefreshTimeChecker.ElapsedNotification += OnDailyRefresh;

            AchievementManager.Instance.UpdateAllAchievements();
        }

        protected override void OnStateSuspended()
        {
            base.OnStateSuspended();

            var dailyRefreshTimeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("DailyLogin");
            // Mirrors the subscription made on resume, so no refresh reaches the menu while the
            // state is suspended.
            dailyRefreshTimeChecker.ElapsedNotification -= OnDailyRefresh;

            MultiPurposeRoomController.Instance?.DestroyRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");
            ActivitiesMenu.Pop();
            ActivitiesMenu.Cleanup();
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
            ActivitiesMenu.Update();
        }

        private void OnDailyRefresh(object sender, TimeChecker.ElapsedEventArgs args)
        {
            ActivitiesMenu?.RefreshAll();
        }

        private void SetupFreemiumBar()
        {
            // The freemium bar shows these four elements while the activities state is active.
            var visibleItems = new List<FreemiumBarElementType>
            {
                FreemiumBarElementType.SoftCurrency,
                FreemiumBarElementType.HardCurrency,
                FreemiumBarElementType.Energy,
                FreemiumBarElementType.BinEnergy
            };

            FreemiumBarController fbCtrl = FreemiumBarController.Instance;
            if (fbCtrl != null)
            {
                fbCtrl.TransitionTo(Localization.ENTRY.TITLE_TO_DO, FreemiumBarVisualState.Standard, visibleItems.ToArray());
                fbCtrl.UpdateHomeButtonNotification(FreemiumBarVisualState.Standard);
            }
        }
    }
}
