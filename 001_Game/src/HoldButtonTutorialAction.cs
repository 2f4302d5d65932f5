/*
 * Forces the player to hold one UI button, found by unique id, until both the base class's hold
 * delay and the button's own HeldTime have passed. Touches are re-dispatched to the hit object by
 * hand. A hold completes the step, while a release before the hold cancels the touch without a
 * tap. After completion, a second input hook keeps feeding the still-held touch to the button
 * until it is released or moves out; mIsInSecondLife tracks that phase.
 */
using Ixtarex.Engine;
using static Ixtarex.Engine.InputManager;
using static Ixtarex.Engine.SWFComponent;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;

namespace Game
{
    [Component("Tutorial/Action/HoldButtonTutorialAction", false)]
    public class HoldButtonTutorialAction : ForceClickBase
    {
        public string ButtonId { get; set; }
        /// <summary>
        /// The hit object, set on each begin and cleared by touch-out.
        /// </summary>
        DisplayObject ClickedTarget = null;

        /// <summary>
        /// True once the step has completed and the replacement hook is installed.
        /// </summary>
        bool mIsInSecondLife = false;

        protected override bool VerifyObject(TouchPadEvent e)
        {
            Stage stage = Game.Components.UI.UIRootNode.Instance.Stage;

            DisplayObject target = stage.GetObjectUnderPoint(new Vector2(e.pointX, e.pointY));

            if (target?.Parent is SwfButtonSimple)
            {
                SwfButtonSimple btn = target.Parent as SwfButtonSimple;

                if (ButtonId == btn.UniqueId)
                {
                    return true;
                }
            }

            return false;
        }

        protected override void OnTouchBegin(TouchEventArgs args)
        {
            Stage stage = Game.Components.UI.UIRootNode.Instance.Stage;

            DisplayObject target = stage.GetObjectUnderPoint(args.StagePos);

            ClickedTarget = target;

            var worldMatrix = ClickedTarget.GetAbsoluteMatrix();
            var inverseWorldMatrix = worldMatrix.Inverse();
            // The begin is replayed in the target's local space, using its inverted absolute
            // transform.
            Vector2 localPos = inverseWorldMatrix * args.StagePos;

            args = new TouchEventArgs(args.Type, true, true, args.TouchID, true, localPos, args.StagePos);
            ((InteractiveObject)target)?.DispatchBeginTouch(args);
        }

        protected override void OnTouchEnd(TouchEventArgs args)
        {
            if (ClickedTarget == null)
            {
                return;
            }
            System.DateTime touchEndTime = ServerTimeManager.GetInstance().GetCurrentTime();
            SwfButtonSimple button = ClickedTarget?.Parent as SwfButtonSimple;
            // A release after a long enough hold is passed to the button as a normal end.
            if (button.HeldTime >= TouchManager.HOLD_DELAY)
            {
                ((InteractiveObject)ClickedTarget)?.DispatchTouchEnd(args);
            }
            else
            {
                // A short press is turned into a touch-out and all touches are cleared, so the
                // button never sees a tap.
                TouchEventArgs touchArgs = new TouchEventArgs(TouchEventArgs.TouchType.OUT, true, true, args.TouchID, true, default(Vector2), default(Vector2));
                ((InteractiveObject)ClickedTarget)?.DispatchTouchOut(touchArgs);

                InputManagerComponent.Instance?.ClearAllTouches();
            }

            // In the second life this release is the last event, so the replacement hook is
            // disposed.
            if (mIsInSecondLife)
            {
                InputHook?.Dispose();
                InputHook = null;
            }
        }

        protected override void OnTouchOut(TouchEventArgs args)
        {
            if (ClickedTarget != null)
            {
                ((InteractiveObject)ClickedTarget)?.DispatchTouchOut(args);
                // Sends an out followed by an end so the button's press state is closed.
                TouchEventArgs endArgs = new TouchEventArgs(TouchEventArgs.TouchType.END, true,true,args.TouchID,true, default(Vector2), args.StagePos);
                ((InteractiveObject)ClickedTarget)?.DispatchTouchEnd(endArgs);
                ClickedTarget = null;

                if (mIsInSecondLife)
                {
                    InputHook?.Dispose();
                    InputHook = null;
                }
            }
        }

        protected override void OnTouchHold(TouchEventArgs args)
        {
            if (ClickedTarget != null)
            {
                SwfButtonSimple button = ClickedTarget?.Parent as SwfButtonSimple;
                // Both HeldTime and the base class's elapsed time must reach HOLD_DELAY. The hold
                // event is then dispatched on every update call, not just once.
                if (button.HeldTime >= TouchManager.HOLD_DELAY)
                {
                    TouchEventArgs touchArgs = new TouchEventArgs(TouchEventArgs.TouchType.HOLD, true, true, 0, false, default(Vector2), default(Vector2));
                    ((InteractiveObject)ClickedTarget)?.DispatchTouchHold(touchArgs);

                    if (!mIsInSecondLife)
                    {
                        // TryComplete ends the action first. The new hook installed after it keeps
                        // the touch in progress routed to this object.
                        TaskCompleted = mIsInSecondLife = true;

                        TryComplete();
                        InputHook = new InputHook(InputOverride, 51, World);
                    }
                }
            }
        }
    }
}
