/*
 * Generic notification popup with a title, a description, one confirm button and a close button,
 * placed on a UI layer chosen at construction. Text and visibility set before the view exists are
 * kept in fields and applied in OnSetupView; set afterwards they also go straight to the view.
 * Confirm and close each pop the popup and then raise their own event, and OnDestroyed is raised
 * when the view reports it was popped.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.NotificationPopup;
using System;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfNotificationPopupView))]
    public class NotificationPopupController : PopupController
    {
        SwfNotificationPopupView mView;

        string mTitleText;
        string mDescriptionText;
        string mButtonText;

        /// <summary>
        /// Raised after the matching button pops the popup; a pop that does not come from either
        /// button raises neither of these two.
        /// </summary>
        public event Action OnConfirm;
        public event Action OnClose;
        public event Action OnDestroyed;

        public ConfirmButton Button => mView?.Btn;

        public CloseButton CloseButton => mView.CloseBtn;

        SwfTextfield Title => mView?.TitleTF;
        SwfTextfield Description => mView?.DescriptionTF;

        /// <summary>
        /// Fixed at construction and copied to the view in OnSetupView.
        /// </summary>
        public UILayer Layer { get; private set; }

        private bool mOverlayClosable = true;

        public bool OverlayClosable
        {
            get => mOverlayClosable;
            set
            {
                mOverlayClosable = value;
                if (mView != null) mView.OverlayCloseable = mOverlayClosable;
            }
        }

        private bool mButtonVisible = true;

        /// <summary>
        /// Stored so OnSetupView can apply it later; applied at once if the button already exists.
        /// </summary>
        public bool ButtonVisible
        {
            get => mButtonVisible;
            set
            {
                mButtonVisible = value;
                if (Button != null) Button.Visible = mButtonVisible;
            }
        }

        private bool mCloseButtonVisible = true;

        public bool CloseButtonVisible
        {
            get => mCloseButtonVisible;
            set
            {
                mCloseButtonVisible = value;
                // Stored and applied in OnSetupView if set before the view exists.
                if (mView != null) CloseButton.Visible = mCloseButtonVisible;
            }
        }

        public NotificationPopupController(UILayer layer = UILayer.Popup)
        {
            Layer = layer;
        }

        /// <summary>
        /// Applies the stored layer, overlay setting, button visibility and texts, so the setters
        /// may be called before or after the view is set up.
        /// </summary>
        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfNotificationPopupView;

            mView.BG.Border = new SwfNineSlice.BorderParams()
            {
                Bottom = 0.3f,
                Top = 0.68f,
                Left = 0.48f,
                Right = 0.48f
            };

            mView.Anchor(HorizontalAnchor.CENTER, 0);
            mView.Anchor(VerticalAnchor.MIDDLE, 0);

            mView.Pop += OnViewPopped;
            mView.OverlayCloseable = mOverlayClosable;
            mView.Layer = Layer;

            Button.ButtonTap += OnButtonTap;
            Button.Visible = mButtonVisible;

            CloseButton.ButtonTap += OnCloseButtonTap;
            CloseButton.Visible = mCloseButtonVisible;

            Title.VAlign = TextFormatVAlign.TOP;
            Description.VAlign = TextFormatVAlign.TOP;

            Title?.SetText(mTitleText);
            Description?.SetText(mDescriptionText);
            Button?.TF.SetText(mButtonText);
        }

        public void SetTitle(string text)
        {
            mTitleText = text;
            Title?.SetText(mTitleText);
        }

        public void SetDescription(string text)
        {
            mDescriptionText = text;
            Description?.SetText(mDescriptionText);
        }

        /// <summary>
        /// Formats text with vars through the world's localization, then stores the result like the
        /// plain overload.
        /// </summary>
        public void SetDescription(string text, params object[] vars)
        {
            Ixtarex.Engine.LocalizationComponent loc = GameApplication.Instance.World.GetLocalization();
            SetDescription(loc.FormatString(text, vars));
        }

        public void SetButtonText(string text)
        {
            mButtonText = text;
            Button?.TF.SetText(mButtonText);
        }

        /// <summary>
        /// Sets only the live button; the stored flag that OnSetupView applies is left as it was.
        /// </summary>
        public void SetButtonVisibility(bool isVisible) => Button.Visible = isVisible;

        void OnButtonTap(object sender, EventArgs e)
        {
            PopIfTopmost();
            OnConfirm?.Invoke();
        }

        void OnCloseButtonTap(object sender, EventArgs e)
        {
            PopIfTopmost();
            OnClose?.Invoke();
        }

        /// <summary>
        /// Unsubscribes first so OnDestroyed is raised once for this view.
        /// </summary>
        void OnViewPopped(object sender, EventArgs e)
        {
            mView.Pop -= OnViewPopped;
            OnDestroyed?.Invoke();
        }
    }
}
