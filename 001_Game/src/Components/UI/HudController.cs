/*
 * Base for HUD controllers that keeps a visibility flag which may be set before the view exists
 * and applies it once the view is created. Spawn and Despawn register and unregister the
 * controller with the HUD manager.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;

namespace Game.Components.UI
{
    public abstract class HudController : IUIController
    {
        protected bool mVisible = true;
        protected DisplayObjectContainer mDisplayObject;
        protected abstract void OnSetupView(IUIView view);

        public bool Visible
        {
            get { return this.mVisible; }
            // Setting the current value does nothing. A change raises OnVisiblilityChanged even
            // without a view, and OnViewCreated applies the flag later.
            set
            {
                if (this.mVisible == value)
                {
                    return;
                }

                this.mVisible = value;

                this.OnVisiblilityChanged?.Invoke(mVisible);

                if (this.mDisplayObject == null)
                {
                    return;
                }

                this.mDisplayObject.Visible = this.mVisible;
            }
        }

        public IUIView View { get; private set; }

        public virtual bool Spawn()
        {
            // Returns false when no HUD manager exists; otherwise returns the manager's own
            // result.
            return UIHudManager.Instance != null ? UIHudManager.Instance.Add(this) : false;
        }

        public virtual bool Despawn()
        {
            return UIHudManager.Instance != null ? UIHudManager.Instance.Remove(this) : false;
        }

        public event System.Action<bool> OnVisiblilityChanged;

        /// <summary>
        /// The view must be a DisplayObjectContainer, because the cached visibility is written to
        /// it right after the cast. Subclasses get OnSetupView only after View is set.
        /// </summary>
        public void OnViewCreated(IUIView view)
        {
            this.mDisplayObject = view as DisplayObjectContainer;
            this.mDisplayObject.Visible = this.mVisible;
            this.View = view;
            this.OnSetupView(view);
        }
    }
}
