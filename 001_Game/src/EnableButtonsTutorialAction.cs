/*
 * Restricts a tutorial step to a set of UI buttons looked up by unique id. It re-dispatches
 * touches on those buttons by hand and ends the step when one is tapped. Create resolves the ids
 * and installs the base class input hook only if at least one button exists. VerifyObject then
 * admits only touches whose hit object's parent is a listed button. OnTouchBegin records that
 * object and replays the begin in its local space. OnTouchEnd completes tappable buttons and
 * passes the release to ResolveTouch, which routes it through a scrollable list when the button
 * sits in one. ClickedTarget is the state shared by the three touch handlers.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine;
using static Ixtarex.Engine.InputManager;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using UserInterface;

namespace Game
{
    [Component("Tutorial/Action/EnableButtonsTutorialAction", false)]
    public class EnableButtonsTutorialAction : ForceClickBase
    {
        public List<string> ButtonUniqueIds { get; set; } = new List<string>();

        protected override void Create()
        {
            List<string> failures = new List<string>();
            // Buttons that are not found are collected here rather than removed inside the loop,
            // because the list cannot change while it is being enumerated.
            foreach (string id in ButtonUniqueIds)
            {
                SwfButtonSimple button = UIUtils.GetButtonByUniqueId(id);
                if (button == null)
                {
                    failures.Add(id);
                    continue;
                }
                button.ForceEnd(false);
            }

            //If we're missing buttons we just kill it
            ButtonUniqueIds.RemoveAll(s => failures.Contains(s));

            // If every id is missing, the step ends at once and base.Create never runs, so no
            // input hook is installed. For ids ["a","b"] where only "a" is found, the list becomes
            // ["a"] and the hook is installed.
            if (ButtonUniqueIds.Count == 0)
            {
                EndAction();
            }
            else
            {
                base.Create();
            }
        }

        /// <summary>
        /// The object hit by the accepted touch. It is non-null from begin until end or out, and a
        /// second begin is ignored while it is set.
        /// </summary>
        DisplayObject ClickedTarget = null;
        protected override bool VerifyObject(TouchPadEvent e)
        {
            Stage stage = Game.Components.UI.UIRootNode.Instance.Stage;

            DisplayObject target = stage.GetObjectUnderPoint(new Vector2(e.pointX, e.pointY));

            // Only hits whose parent is a listed button are accepted, and the UniqueId is read
            // from that parent.
            if (target?.Parent is SwfButtonSimple)
            {
                SwfButtonSimple btn = target.Parent as SwfButtonSimple;

                if (ButtonUniqueIds.Contains(btn.UniqueId))
                {
                    return true;
                }
            }

            return false;
        }

        protected override void OnTouchBegin(TouchEventArgs args)
        {
            if (ClickedTarget != null)
            {
                return;
            }

            Stage stage = Game.Components.UI.UIRootNode.Instance.Stage;

            DisplayObject target = stage.GetObjectUnderPoint(args.StagePos);

            ClickedTarget = target;

            //Calculate local pos
            var worldMatrix = ClickedTarget.GetAbsoluteMatrix();
            // The stage position is mapped into the target's own coordinate space by inverting its
            // absolute transform, so the replayed begin carries local coordinates.
            var inverseWorldMatrix = worldMatrix.Inverse();
            Vector2 localPos = inverseWorldMatrix * args.StagePos;

            args = new TouchEventArgs(args.Type, true, true, args.TouchID, true, localPos, args.StagePos);
            ((InteractiveObject)target).DispatchBeginTouch(args);
        }

        protected override void OnTouchEnd(TouchEventArgs args)
        {
            if (ClickedTarget == null)
            {
                return;
            }

            SwfButtonSimple btn = ClickedTarget.Parent as SwfButtonSimple;

            // Tappable buttons, and buttons that are not holdable, complete on release. A
            // hold-only button does not complete here, though the list path in ResolveTouch can
            // still complete it.
            if (btn.IsTappable || !btn.IsHoldable)
            {
                TaskCompleted = true;
                TryComplete();
            }
            // This runs even after TryComplete above has ended the step, so the button still
            // receives its release.
            ResolveTouch(ClickedTarget, args);

            ClickedTarget = null;
        }

        protected override void OnTouchOut(TouchEventArgs args)
        {
            if (ClickedTarget != null)
            {
                ((InteractiveObject)ClickedTarget).DispatchTouchOut(args);
                ClickedTarget = null;
            }
        }

        private SwfScrollableList IsPartOfList(DisplayObject obj)
        {
            // Walks up from obj through its parents and returns the first SwfScrollableList found;
            // null means obj is not inside a list. The topmost ancestor, which has no parent, is
            // never tested.
            DisplayObject temp = obj;

            while (temp.Parent != null)
            {
                if (temp is SwfScrollableList)
                    return temp as SwfScrollableList;

                temp = temp.Parent;
            }

            return null;
        }

        private void ResolveTouch(DisplayObject obj, TouchEventArgs args)
        {
            SwfScrollableList list = IsPartOfList(obj);

            if (list == null)
                ((InteractiveObject)obj).DispatchTouchEnd(args);
            else
            {
                // Inside a list the end is not dispatched to the object. Instead the tap is
                // replayed through the list, using the button's position among the displayed
                // items.
                var items = list.GetDisplayedItems();
                var clickedBtn = obj.Parent as SwfButtonSimple;

                if (clickedBtn == null)
                {
                    LogUtils.Error("Resolving Tutorial Touch in list. Clicked object is not a button?");
                    return;
                }

                for (int i = 0; i < items.Count(); i++)
                {
                    DisplayObject item = items[i];

                    var btn = item as SwfButtonSimple;
                    if (ButtonUniqueIds.Contains(btn.UniqueId))
                    {
                        if (clickedBtn.UniqueId == btn.UniqueId)
                        {
                            TaskCompleted = true;
                            TryComplete();

                            // The index is the item's position among the displayed items, so a
                            // match on the third displayed item passes 2.
                            ListViewItemEventArgs arg = new ListViewItemEventArgs(i);
                            list.ForceListItemTapped(list, arg);
                        }
                    }
                }
            }
        }
    }
}
