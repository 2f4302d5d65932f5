/*
 * Shows the resource finder as a game state, built either from an item id or from a gear item plus
 * the amount required. The controller is created in the constructor, and its timers are ticked on
 * every update. Each resume sets the top bar, places the detail camera at the shared minifig room
 * and animates the menu in. Suspend undoes the camera and room, and stop pops the menu.
 */
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Game.Components.UI;

namespace Game
{
    public class GSResourceFinder : GameState
    {
        ResourceFinderMenuController mController;

        public GSResourceFinder(string initialItemId)
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_RESOURCE_FINDER;
            mController = new ResourceFinderMenuController(initialItemId);
        }

        public GSResourceFinder(GearItem gearItem, int required)
        {
            TrackingScreen = TRACKING_SCREEN.TRACKING_SCREEN_RESOURCE_FINDER;
            // The gear item is passed on only through its store id, together with the required
            // count.
            mController = new ResourceFinderMenuController(gearItem.StoreId, required);
        }

        protected override void OnStateStarted()
        {
            base.OnStateStarted();
        }

        protected override void OnStateStopped()
        {
            base.OnStateStopped();

            mController.Pop();
        }

        protected override void OnStateUpdated()
        {
            base.OnStateUpdated();
            // Unlike GSPvpSelection, timers are ticked with no stage check.
            mController.UpdateTimers();
        }

        protected override void OnStateResumed()
        {
            var barController = FreemiumBarController.Instance;
            if (barController != null)
            {
                // Energy and BinEnergy are always shown; EventEnergy is added only when at least
                // one event needs it.
                var elements = new List<FreemiumBarElementType>
                {
                    FreemiumBarElementType.Energy,
                    FreemiumBarElementType.BinEnergy
                };
                var events = CampaignManagerComponent.Instance.GetEventListData();
                // Matches on the exact string "Energy". Example: events using "Energy" and another
                // energy type add EventEnergy; events all using "Energy" do not.
                var firstEvent = events
                    .Where(e => e.Campaign.EnergyUsed != "Energy")
                    .FirstOrDefault();
                if (firstEvent != null)
                    elements.Add(FreemiumBarElementType.EventEnergy);
                barController.TransitionTo(Localization.ENTRY.TITLE_BRICK_FINDER, FreemiumBarVisualState.Standard, elements.ToArray());
            }
            GameObject cameraPivot = GameApplication.Instance.World.Root.FindObject("Cameras/MinifigDetailsCamera");
            if (cameraPivot != null)
            {
                cameraPivot.WorldPosition = MultiPurposeRoomController.Instance.GetOrAddRoom("Templates/Rooms/MinifigDetailsRoomContents.tx").WorldPosition;
                cameraPivot.WorldPosition += new Vector3(0.257f, 0.316f, 1.259f);

                CameraDirector.PopCamera();
                CameraDirector.PushCamera(cameraPivot.GetComponent<CameraComponent>());
            }

            // The base resume runs after the bar and camera setup here, whereas the other menu
            // states call it first.
            base.OnStateResumed();
            mController.AnimatePush();
        }

        protected override void OnStateSuspended()
        {
            // Pops the camera pushed on resume, then removes the shared room it was looking at.
            CameraDirector.PopCamera();
            MultiPurposeRoomController.Instance?.DestroyRoom("Templates/Rooms/MinifigDetailsRoomContents.tx");

            base.OnStateSuspended();

            mController.AnimatePop();
        }
    }
}
