/*
 * An abstract base for profile side panels. Subclasses supply Type, Init into a parent container
 * and Show/Hide with optional animation. RequestClose raises OnCloseClicked so the owner can close
 * the panel.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game.Components.UI.PlayerProfileUI
{
    public abstract class SidePanelBase
    {
        protected const int kAnimationSpeedMS = 250;

        public abstract PanelType Type { get; }
        public event Action OnCloseClicked;

        public bool IsVisible { get; protected set; }

        public abstract void Show(bool animate);
        public abstract void Hide(bool animate);

        public abstract void Init(DisplayObjectContainer parent);

        /// <summary>
        /// Optional; the default ignores visibility settings.
        /// </summary>
        public virtual void SetInfoVisibility(PlayerProfileController.ProfileVisibility visibility) { }

        public void RequestClose()
        {
            OnCloseClicked?.Invoke();
        }
    }
}
