/*
 * Base for menu controllers that tie a view to the shared menu stack and fade it in and out.
 * OnViewCreated stores the view, runs subclass setup, raises focus-in once, then forwards the
 * view's own focus events if it is a MenuView. AnimatePush pushes onto the stack and then fades
 * in; AnimatePop pops and fades out only when the stack holds this controller.
 */
using System;
using System.Linq;
using Common;
using UserInterface;

namespace Game.Components.UI
{
    public abstract class MenuController : IUIController
    {
        private const int kMenuAnimationDurationMS = 250;
        /// <summary>
        /// Each read goes through the singleton, so it can be null before the manager exists, which
        /// is why every stack method checks it.
        /// </summary>
        protected UIMenuManager MenuManager { get { return UIMenuManager.Instance; } }

        public IUIView View { get; private set; }

        public void OnViewCreated(IUIView view)
        {
            View = view;

            // Setup runs before the first OnFocusIn, so focus handlers in subclasses see a view
            // that is already built.
            OnSetupView(view);
            OnFocusIn();

            var menuView = view as MenuView;
            if (menuView != null) {
                menuView.FocusIn += (s, e) => OnFocusIn();
                menuView.FocusOut += (s, e) => OnFocusOut();
            }
        }

        protected abstract void OnSetupView(IUIView view);

        public virtual void Show(bool animate = true, TweenDelegate onComplete = null)
        {
            Ixtarex.Engine.UI.Flash.Display.DisplayObject displayObject = View as Ixtarex.Engine.UI.Flash.Display.DisplayObject;

            if (displayObject == null)
            {
                LogUtils.Error("View is null or is not a Display Object.");
                return;
            }
            // Alpha is reset first so the fade always starts from invisible, even if the view was
            // already showing.
            displayObject.Alpha = 0;
            // A duration of 250 gives a quarter-second fade, while 0 jumps straight to the end
            // value and still fires onComplete through the tween.
            int animationDuration = animate ? kMenuAnimationDurationMS : 0;
            TweenLite.To(displayObject, animationDuration, new TweenLiteArgs
            {
                Alpha = 1.0f,
                OnComplete = onComplete
            });
        }

        public virtual void Hide(bool animate = true, TweenDelegate onComplete = null)
        {
            Ixtarex.Engine.UI.Flash.Display.DisplayObject displayObject = View as Ixtarex.Engine.UI.Flash.Display.DisplayObject;

            if (displayObject == null)
            {
                LogUtils.Error("View is null or is not a Display Object.");
                return;
            }

            int animationDuration = animate ? kMenuAnimationDurationMS : 0;
            TweenLite.To(displayObject, animationDuration, new TweenLiteArgs
            {
                Alpha = 0,
                OnComplete = onComplete
            });
        }

        public void AnimatePush(MenuPushParams menuPushParams = null)
        {
            Push(menuPushParams);
            Show();
        }

        public void AnimatePop()
        {
            // This guard skips the fade-out for a menu that is not on the stack.
            if (MenuManager != null && MenuManager.Contains(this))
            {
                Pop();
                Hide();
            }
        }

        public bool PopIfTopmost()
        {
            if (MenuManager != null)
            {
                MenuManager.PopIfTopmost(this);
            }
            return false;
        }

        public bool Pop()
        {
            if (MenuManager != null && MenuManager.Contains(this))
            {
                // Menus above this one are cleared first, and && stops the pop of this one if that
                // clearing fails.
                return MenuManager.PopAllAbove(this) && MenuManager.PopIfTopmost(this);
            }
            else
            {
                return false;
            }
        }

        public bool Push(MenuPushParams menuPushParams = null)
        {
            if (MenuManager != null)
            {
                MenuManager.Push(this, menuPushParams);
            }
            return false;
        }

        protected virtual void OnFocusIn()
        {
        }

        protected virtual void OnFocusOut()
        {
        }
    }
}
