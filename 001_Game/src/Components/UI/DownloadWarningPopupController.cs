/*
 * Shows a modal popup with a title, a description and Continue/Retry buttons, and raises
 * OnContinue or OnRetry after asking to be popped. Text set through SetTitle and SetDescription is
 * stored in mData and copied to the text fields by Refresh, so it can be set before or after the
 * view exists. Once set up, the popup installs an input hook that routes touches through
 * InputOverride. Touch begin and end are re-dispatched only when the point lies over a simple
 * button, and a drag off the button becomes a single touch-out. The hook is disposed when the
 * popup pops.
 */
using System;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Sequences;
using UserInterface;
using static Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;
using Control = Ixtarex.Engine.UI.Controls.Control;
using Object = System.Object;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Text;
using Game.Localization;
using SwfInterface;
using SwfInterface.DownloadWarning;
using Ixtarex.Engine.UI;
using static Ixtarex.Engine.InputManager;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfDownloadWarningPopupView))]
    public class DownloadWarningPopupController : PopupController
    {
        /// <summary>
        /// Holds the texts so that values set before the view exists survive until OnSetupView
        /// calls Refresh.
        /// </summary>
        private class PopupData
        {
            public string Title;
            public string Description;
        }

        public UILayer Layer { get; private set; }
        private PopupData mData = new PopupData();

        private SwfDownloadWarningPopupView mView;

        private SwfTextfield Title => mView?.TitleTF;
        private SwfTextfield Description => mView?.DescTF;
        private Button RetryBtn => mView?.RetryBtn;
        private Button ContinueBtn => mView?.ContinueBtn;

        protected DateTime touchTime;
        /// <summary>
        /// True from an accepted touch begin until the matching end or the first move off a button,
        /// so at most one OUT is sent per press.
        /// </summary>
        protected bool touchBegan { get; private set; } = false;     
        public event System.Action OnContinue;
        public event System.Action OnRetry;

        protected InputHook InputHook = null;
        /// <summary>
        /// Object found under the finger at touch begin; end and out events go to it rather than to
        /// whatever lies under the finger later.
        /// </summary>
        private DisplayObject ClickedTarget = null;

        public DownloadWarningPopupController(UILayer layer = UILayer.Popup)
        {
            Layer = layer;
        }

        public void SetTitle(String text)
        {
            mData.Title = text;
            Refresh();
        }

        public void SetDescription(String text)
        {
            mData.Description = text;
            Refresh();
        }

        protected override void OnSetupView(IUIView view)
        {
            // The view is cast with as, so a view of another type leaves mView null and the next
            // line throws.
            mView = view as SwfDownloadWarningPopupView;
            mView.Anchor(HorizontalAnchor.MIDDLE, 0f);
            mView.Anchor(VerticalAnchor.MIDDLE, 0f);
            mView.OverlayCloseable = false;
            mView.Layer = Layer;

            Title.VAlign = TextFormatVAlign.Middle;
            Description.VAlign = TextFormatVAlign.Middle;   
            
            ContinueBtn.ButtonTap += OnContinuePressed;
            RetryBtn.ButtonTap += OnRetryPressed;

            ContinueBtn.TF.IsUpperCase = true;
            RetryBtn.TF.IsUpperCase = true;

            ContinueBtn.TF.SetText(ENTRY.BUTTON_CONTINUE);
            RetryBtn.TF.SetText(ENTRY.BUTTON_RETRY);

            touchBegan = false;
            // From here on every input event passes through InputOverride until the OnPop handler
            // disposes the hook.
            InputHook = new InputHook(InputOverride, 99u, GameApplication.Instance.World);
            OnPop += DownloadWarningPopupController_OnPop;
            Refresh();
        }

        private void DownloadWarningPopupController_OnPop()
        {
            // Unsubscribes first so that this cleanup runs once for each setup.
            OnPop -= DownloadWarningPopupController_OnPop;
            InputHook?.Dispose();
            InputHook = null;
        }

        protected bool VerifyObject(TouchPadEvent e)
        {
            Stage myStage = UIRootNode.Instance.Stage;
            DisplayObject clickedObject = myStage.GetObjectUnderPoint(new Vector2(e.pointX, e.pointY));

            // Only a hit whose parent is a SwfButtonSimple counts; a miss (null) or any other
            // object returns false.
            if (clickedObject?.Parent is SwfButtonSimple)
            {
                    return true;
            }
            return false;
        }

        protected void OnTouchBegin(TouchEventArgs args)
        {
            Stage myStage = UIRootNode.Instance.Stage;


            DisplayObject clickedObject = myStage.GetObjectUnderPoint(args.StagePos);

            ClickedTarget = clickedObject;

            // convert StagePos to target's local coordinates
            // because TouchEventArgs contains LocalPos, and we want it right
            Matrix m = ClickedTarget.GetAbsoluteMatrix();
            // The inverse maps stage space into the target's space; for a target moved by (100,50)
            // at scale 1, stage point (110,60) becomes (10,10).
            Matrix invM = m.Inverse();
            Vector2 containerPos = invM * args.StagePos;
            args = new TouchEventArgs(args.Type, true, true, args.TouchID, true, containerPos, args.StagePos);
            ((InteractiveObject)clickedObject).DispatchBeginTouch(args);
        }

        protected void OnTouchEnd(TouchEventArgs args)
        {
            // An end with no earlier begin, or one after a touch-out cleared the target, is
            // dropped.
            if (ClickedTarget == null) return;

            ResolveTouch(ClickedTarget, args);
        }

        protected void OnTouchOut(TouchEventArgs args)
        {
            if (ClickedTarget != null)
            {
                ((InteractiveObject)ClickedTarget).DispatchTouchOut(args);
                // Clearing the target stops the later end from reaching the button, so dragging
                // off a button cancels the tap.
                ClickedTarget = null;
            }
        }

        /// <summary>
        /// Scroll list tries to override input, so we must prevent 
        /// </summary>
        /// <param name="obj">DisplayObject clicked</param>
        /// <returns></returns>
        private SwfScrollableList IsPartOfList(DisplayObject obj)
        {
            // Walks up through the ancestors but stops at the object whose Parent is null, so the
            // root itself is never tested.
            for (DisplayObject o = obj; o.Parent != null; o = o.Parent)
            {
                if (o is SwfScrollableList)
                    return o as SwfScrollableList;
            }
            return null;
        }

        private void ResolveTouch(DisplayObject obj, TouchEventArgs args)
        {
            SwfScrollableList l = IsPartOfList(obj);

            // Touch ends on objects inside a scrollable list are withheld, which keeps the list
            // from taking the input.
            if (l == null)
                ((InteractiveObject)obj).DispatchTouchEnd(args);
        }

        protected bool InputOverride(InputEvent e)
        {
            if (e is TouchPadEvent)
            {
                Stage myStage = UIRootNode.Instance.Stage;
                if (myStage == null) return false;

                TouchPadEvent touchPadEvent = (TouchPadEvent)e;

                if (VerifyObject(touchPadEvent))
                {
                    Vector2 stagePos = new Vector2(touchPadEvent.pointX, touchPadEvent.pointY);
                    Vector2 localPos = myStage.GlobalToLocal(stagePos);

                    // Any event other than Began is labelled END here, but only Began and Ended
                    // are acted on below.
                    TouchType type = (e.type == InputEventType.Touchpad_Began) ? TouchType.BEGIN : TouchType.END;
                    TouchEventArgs args = new TouchEventArgs(type, true, true, (int)touchPadEvent.touchId, true, default(Vector2), localPos); //force isOverTarget true to use the target out state

                    if (e.type == InputEventType.Touchpad_Began)
                    {
                        touchTime = ServerTimeManager.GetInstance().GetCurrentTime();
                        touchBegan = true;
                        OnTouchBegin(args);
                    }
                    else if (e.type == InputEventType.Touchpad_Ended)
                    {
                        OnTouchEnd(args);
                        touchBegan = false;
                    }
                }
                else
                {
                    // A move that is no longer over a button while a press is active sends one OUT
                    // to the pressed target.
                    if (e.type == InputEventType.Touchpad_Moved && touchBegan)
                    {
                        touchBegan = false;
                        TouchEventArgs args = new TouchEventArgs(TouchType.OUT, true, true, (int)touchPadEvent.touchId, true, default(Vector2), default(Vector2));
                        OnTouchOut(args);
                    }
                }
            }

            // Every event returns true once a stage exists, including non-touch events; a touch
            // arriving with no stage returns false.
            return true;
        }

        private void Refresh()
        {
            // Before setup this does nothing; OnSetupView calls it again to show any stored text.
            if (mView != null)
            {
                Title.SetText(mData.Title);
                Description.SetText(mData.Description);
            }
        }

        private void OnContinuePressed(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            // The popup is asked to pop before listeners run, so a handler sees it already gone
            // when it was topmost.
            PopIfTopmost(true);
            OnContinue?.Invoke();
        }

        private void OnRetryPressed(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");
            // Same order as Continue: the popup is asked to pop first, then OnRetry is raised.
            PopIfTopmost(true);
            OnRetry?.Invoke();
        }

        
    }
}
