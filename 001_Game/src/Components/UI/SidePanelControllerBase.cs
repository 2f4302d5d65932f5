/*
 * Base for side panels identified by an enum value T. Subclasses report their Type and implement
 * Init, SetData, Show and Hide. They tell listeners through the protected RaiseCloseEvent and
 * RaiseUpdateEvent helpers. FreemiumBarBtm gives the freemium bar's view height, or 0 when there
 * is no bar, for use in layout.
 */
using Common;
using Ixtarex.Util;
using System;

namespace Game.Components.UI
{
    public abstract class SidePanelControllerBase<T> where T : struct, IConvertible
    {

        public abstract T     Type { get; }
        public event Action<SidePanelControllerBase<T>> OnClose;
        public event Action OnRequestUpdate;

        protected virtual void RaiseUpdateEvent()
        {
            OnRequestUpdate?.Invoke();
        }

        public float FreemiumBarBtm
        {
            get
            {
                FreemiumBarController freemiumCtrl = FreemiumBarController.Instance;
                return freemiumCtrl != null ? freemiumCtrl.ViewDimensions.Height : 0;
            }
        }
        protected void RaiseCloseEvent()
        {
            OnClose?.Invoke(this);
        }

        public bool IsVisible { get; protected set;}
       
        /// <summary>
        /// Duration in milliseconds of the show and hide tweens.
        /// </summary>
        public const int kAnimationSpeedMS = 250;
        public abstract void Init();
        public abstract void SetData(String storeId);
        public abstract void Hide(bool animate, Action callback = null);
        public abstract void Show(bool animate, Action callback = null);

        public virtual void OnDestroy()
        {
        }
    }

}
