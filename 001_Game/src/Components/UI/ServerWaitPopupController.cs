/*
 * Popup showing only a title and a description, with no buttons and an overlay that never closes
 * it, on a UI layer chosen at construction. Text set before the view exists is kept in fields and
 * applied in OnSetupView; set afterwards it also goes straight to the view. OnDestroyed is raised
 * once when the view reports it was popped.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.ServerWaitPopup;
using System;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfServerWaitPopupView))]
    public class ServerWaitPopupController : PopupController
    {
        SwfServerWaitPopupView mView;

        string mTitleText;
        string mDescriptionText;

        public event Action OnDestroyed;

        SwfTextfield Title => mView?.TitleTF;
        SwfTextfield Description => mView?.DescriptionTF;
        public UILayer Layer { get; private set; }

        public ServerWaitPopupController(UILayer layer = UILayer.Popup)
        {
            Layer = layer;
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfServerWaitPopupView;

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
            // With no buttons and the overlay not closable, something else must pop this popup.
            mView.OverlayCloseable = false;
            mView.Layer = Layer;

            Title.VAlign = TextFormatVAlign.TOP;
            Description.VAlign = TextFormatVAlign.TOP;

            Title?.SetText(mTitleText);
            Description?.SetText(mDescriptionText);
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
