/*
 * Base class for popup controllers. It keeps the view it is given, hands setup to OnSetupView, and
 * routes push and pop requests to the shared UIPopupManager. OnPush and OnPop are raised only when
 * the manager reports that the request succeeded.
 */
using System;
using UserInterface;

namespace Game.Components.UI
{
    public abstract class PopupController : IUIController
    {
        public event Action OnPop;
        public event Action OnPush;

        protected UIPopupManager PopupManager => UIPopupManager.Instance;

        public IUIView View { get; private set; }

        /// <summary>
        /// View is stored before OnSetupView runs, so subclasses can read it during setup.
        /// </summary>
        public void OnViewCreated(IUIView view)
        {
            View = view;
            OnSetupView(view);
        }

        protected abstract void OnSetupView(IUIView view);

        public virtual bool Validate()
        {
            return true;
        }

        /// <summary>
        /// Drops every subscriber of both events.
        /// </summary>
        public void ClearListeners()
        {
            OnPop = null;
            OnPush = null;
        }
        
        /// <summary>
        /// Add a pop to the queue
        /// </summary>
        public void QueuePop(bool showNext = true)
        {
            PopupManager?.QueueForPop(this, showNext);
        }
        
        /// <summary>
        /// Pop it off the pop stack
        /// </summary>
        public bool PopIfTopmost(bool showNext = true)
        {
            // When PopupManager is null this gives false, and OnPop is not raised.
            var test = PopupManager?.PopIfTopmost(this, showNext) ?? false;
            if (test)
            {
                OnPop?.Invoke();
            }
            return test;
        }

        public bool PushToState(PopupPushParams pushParams = null, params Type[] stateToPushTo)
        {
            var test = PopupManager.PushToState(this, pushParams, stateToPushTo);
            if (test)
            {
                OnPush?.Invoke();
            }
            return test;
        }

        public bool PushQueued(PopupPushParams pushParams = null)
        {
            var test = PopupManager.PushQueued(this, pushParams);
            if (test)
            {
                OnPush?.Invoke();
            }
            return test;
        }

        /// <summary>
        /// OnPush fires only when PushOnTop returns true.
        /// </summary>
        public bool PushOnTop(PopupPushParams pushParams = null)
        {
            var test = PopupManager.PushOnTop(this, pushParams);
            if (test)
            {
                OnPush?.Invoke();
            }

            return test;
        }
    }
}
