/*
 * Completes a tutorial step when the player taps the town square object of the configured type,
 * and passes the touch on to that object. VerifyObject accepts every touch while such an object
 * exists, so the object's own hit test in OnTouchBegin and OnTouchEnd decides what counts. Target
 * carries the touched object from begin to end.
 */
using Ixtarex.Engine;
using System;
using UserInterface;

namespace Game
{
    [Component("Tutorial/Action/FocusTownSquareBuildingTutorialAction", false)]
    public class FocusTownSquareBuildingTutorialAction : ForceClickBase
    {
        public TownSquareObjectType TownSquareObjectType { get; set; }

        private TownSquareObjectComponent Target = null;

        protected override bool VerifyObject(Ixtarex.Engine.TouchPadEvent e)
        {
            // The touch position is not checked here. Any touch is routed to this action as long
            // as an object of the type exists.
            if (Components.TownSquareController.Instance?.TownSquareObjects.Find(x => x.ObjectType == TownSquareObjectType) != null)
            {
                return true;
            }
            return false;
        }

        protected override void OnTouchBegin(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs args)
        {
            TownSquareObjectComponent obj = Components.TownSquareController.Instance?.TownSquareObjects.Find(x => x.ObjectType == TownSquareObjectType); ;
            // Only a touch that the object reports as its own is recorded and forwarded.
            if (obj != null && obj.CheckObjectTouched(args))
            {
                Target = obj;
                Target.ProcessObjectTouched(args);
            }
        }

        protected override void OnTouchEnd(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs args)
        {
            // The release must still be on the object and must come before HOLD_DELAY; otherwise
            // the object gets no end event.
            if (Target != null && Target.CheckObjectTouched(args))
            {
                DateTime touchEndTime = ServerTimeManager.GetInstance().GetCurrentTime();
                if (touchEndTime.Subtract(touchTime).TotalMilliseconds < Ixtarex.Engine.SWFComponent.TouchManager.HOLD_DELAY)
                {
                    // Only the flag is set here. The base calls TryComplete after OnTouchEnd
                    // returns, so the object processes the end before the action ends.
                    TaskCompleted = true;
                    var newArgs = new Ixtarex.Engine.UI.Flash.Display.TouchEventArgs(Ixtarex.Engine.UI.Flash.Display.TouchEventArgs.TouchType.END, true, true, 0, false, default(Ixtarex.Engine.Vector2), args.StagePos);
                    Target.ProcessObjectTouched(newArgs);
                }
            }
            // Cleared on every release so the next touch starts fresh.
            Target = null;
        }
    }
}
