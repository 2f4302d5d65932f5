/*
 * Completes a tutorial step when the player taps the diorama set whose store id matches
 * SetStoreId, then forwards that tap to the set controller. VerifyObject admits a touch only when
 * a set is loaded and the touch hits the required set. OnTouchEnd completes the step only for a
 * release that comes before the hold delay.
 */
using System;
using Ixtarex.Engine;
using static Ixtarex.Engine.InputManager;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game
{
    public class FocusSetBuildingTutorialAction : ForceClickBase
    {
        public string SetStoreId { get; set; }

        GameObject GetSetGameObject(Vector2 clickPos)
        {
            SetDiorama setDioRama = SetDioramaController.Instance.CurrentSet;

            GameObject Target = setDioRama?.FindCollidedSet(clickPos);
            
            // A set matches when its name prefixed with "Set_" equals SetStoreId, so a set object
            // named "Tower" matches "Set_Tower". Any other hit yields null.
            if (Target != null && ("Set_" + Target?.Name) == SetStoreId)
            {
                return Target;
            }
            return null;
        }

        protected override bool VerifyObject(TouchPadEvent e)
        {
            if (SetDioramaController.Instance.CurrentSet != null)
            {
                Stage stage = Game.Components.UI.UIRootNode.Instance.Stage;
                Vector2 ptrPosVec = new Vector2(e.pointX, e.pointY);
                var ptrPosLocal = stage.GlobalToLocal(ptrPosVec);
                // The pointer is converted through the stage in the same way as in the base class,
                // so this hit test uses the same coordinates as later touch events.
                TouchEventArgs args = new TouchEventArgs(TouchEventArgs.TouchType.BEGIN, true, true, (int)e.touchId, true, default(Vector2), ptrPosLocal);
                return GetSetGameObject(args.GlobalPos) != null;
            }
            return false;
        }

        protected override void OnTouchEnd(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs args)
        {
            DateTime touchEndTime = ServerTimeManager.GetInstance().GetCurrentTime();
            // touchBegan is still true here because the base clears it only after OnTouchEnd
            // returns. A release at or past HOLD_DELAY counts as a hold and is ignored.
            if (touchEndTime.Subtract(touchTime).TotalMilliseconds < Ixtarex.Engine.SWFComponent.TouchManager.HOLD_DELAY && touchBegan)
            {
                TaskCompleted = true;
                TryComplete();
                // TryComplete ends the action before the click is forwarded, and the forwarded
                // click uses the set found at the release position.
                SetDioramaController.Instance.OnSetDioramaClicked(GetSetGameObject(args.GlobalPos));
           }
        }

        bool touched = false;
    }
}
