/*
 * Base class for tutorial actions that intercept input: Create installs an input hook that sends
 * every touch and keyboard event to InputOverride. InputOverride asks the subclass's VerifyObject
 * whether a touch belongs to the step and turns accepted touches into begin and end callbacks. A
 * move that VerifyObject rejects after a begin becomes a touch-out. OnUpdate raises hold callbacks
 * once a touch has lasted HOLD_DELAY. Subclasses set TaskCompleted and call TryComplete, which
 * ends the action once; touchBegan and touchTime are shared between the input hook and the update
 * loop.
 */
using Ixtarex.Engine;
using static Ixtarex.Engine.InputManager;
using static Ixtarex.Engine.SWFComponent;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;

namespace Game
{
    public class ForceClickBase : TutorialAction
    {
        protected override void Create()
        {
            // Both flags are cleared before the hook starts delivering events.
            TaskCompleted = false;
            touchBegan = false;

            InputHook = new InputHook(InputOverride, 51, World);
        }

        /// <summary>
        /// Returns true for every event except a touch that arrives while no UI stage exists, which
        /// returns false.
        /// </summary>
        protected bool InputOverride(InputEvent e)
        {
            if (e is TouchPadEvent)
            {
                var stage = Game.Components.UI.UIRootNode.Instance?.Stage;

                if (stage == null)
                {
                    return false;
                }

                TouchPadEvent tp = (TouchPadEvent)e;

                if (VerifyObject(tp))
                {
                    var ptrPosVec = new Vector2(tp.pointX, tp.pointY);
                    var ptrPosLocal = stage.GlobalToLocal(ptrPosVec);

                    // Only began events get BEGIN; every other accepted touch is built with MOVE.
                    var type = e.type == InputManager.InputEventType.Touchpad_Began ? TouchEventArgs.TouchType.BEGIN : TouchEventArgs.TouchType.MOVE;

                    var args = new TouchEventArgs(type, true, true, (int)tp.touchId, true, default(Vector2), ptrPosLocal);

                    // A second began while a touch is in progress is ignored, so touchTime always
                    // refers to the first finger down.
                    if (e.type == InputManager.InputEventType.Touchpad_Began && !touchBegan)
                    {
                        touchTime = ServerTimeManager.GetInstance().GetCurrentTime();
                        touchBegan = true;
                        OnTouchBegin(args);
                    }
                    else if (e.type == InputManager.InputEventType.Touchpad_Ended)
                    {
                        // TryComplete runs after the subclass handler, so a handler that only sets
                        // TaskCompleted still ends the action on this release.
                        OnTouchEnd(args);
                        TryComplete();
                        touchBegan = false;
                    }
                }
                else
                {
                    // Move events for an accepted touch trigger no callback. Only a move that
                    // VerifyObject rejects ends the touch, as an OUT.
                    if (e.type == InputManager.InputEventType.Touchpad_Moved && touchBegan)
                    {
                        touchBegan = false;
                        var args = new TouchEventArgs(TouchEventArgs.TouchType.OUT, true, true, (int)tp.touchId, true, default(Vector2), default(Vector2));
                        OnTouchOut(args);
                    }
                }
            }
            else if (e is KeyboardEvent)
            {
                KeyboardEvent keyEvt = e as KeyboardEvent;
                // The back key shows a notice instead of navigating.
                if (keyEvt.type == InputManager.InputEventType.Key_Down && keyEvt.key == Keyboard.Key.Back)
                {
                    MenuManager menuMgr = World.GetApplicationSystem<MenuManager>();
                    menuMgr.ShowCannotGoBack();
                }

                return true;
            }
            return true;
        }

        public override void Destroy()
        {
            InputHook?.Dispose();
            InputHook = null;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Once the delay has passed, OnTouchHold is called on every update until the touch
            // ends or moves out, not just once.
            if (touchBegan)
            {
                System.TimeSpan span = ServerTimeManager.GetInstance().GetCurrentTime().Subtract(touchTime);
                if (span.TotalMilliseconds >= TouchManager.HOLD_DELAY)
                {
                    var args = new TouchEventArgs(TouchEventArgs.TouchType.HOLD, true, true, 0, false, default(Vector2), default(Vector2));
                    OnTouchHold(args);
                }
            }
        }

        //Need this to only be tasks actually completed by player action
        protected void TryComplete()
        {
            // The flag is cleared before EndAction, so repeated calls end the action only once per
            // completion.
            if (TaskCompleted)
            {
                TaskCompleted = false;
                EndAction();
            }
        }

        protected InputHook InputHook = null;
        protected System.DateTime touchTime;
        /// <summary>
        /// Written only by this class: it is set on an accepted began and cleared on an ended event
        /// or on a rejected move.
        /// </summary>
        protected bool touchBegan { get; private set; } = false;
        protected bool TaskCompleted = false;

        protected virtual bool VerifyObject(TouchPadEvent e) { return true; }

        protected virtual void OnTouchBegin(TouchEventArgs args) { }
        protected virtual void OnTouchEnd(TouchEventArgs args) { }
        protected virtual void OnTouchHold(TouchEventArgs args) { }
        protected virtual void OnTouchOut(TouchEventArgs args) { }
    }
}
