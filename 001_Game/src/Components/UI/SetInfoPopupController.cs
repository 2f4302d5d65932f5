/*
 * Shows a centered popup describing one set: its ability name, description, ability type, talisman
 * image and rank stars. It has a button that opens the set details state and a close button. Data
 * comes from the constructor or the Data property. OnSetupView reads it once the view exists, and
 * SetData refreshes the view only while the view exists and is not disposed. OverlayClosable and
 * ButtonVisible keep their values in fields, so values set before setup are applied in
 * OnSetupView. OnDestroyed fires when the view pops.
 */
using Game.Components.UI.Data;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.SetInfoPopup;
using System;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfSetInfoPopupView))]
    public class SetInfoPopupController : PopupController
    {
        private SwfSetInfoPopupView mView = default;
        private SetUIData mData;

        private bool mOverlayClosable = true;
        private bool mButtonVisible = true;

        public event Action OnConfirm;
        public event Action OnDestroyed;

        /// <summary>
        /// Null until OnSetupView assigns the view, so the members below that use Button without
        /// '?.' need setup to have run.
        /// </summary>
        public ConfirmButton Button => mView?.Btn;
        private SwfInterface.SwfTextfield Title => mView?.TitleTF;
        private SwfInterface.SwfTextfield Description => mView?.DescriptionTF;
        public UILayer Layer { private set; get; }

        public bool OverlayClosable
        {
            get => mOverlayClosable;
            set
            {
                mOverlayClosable = value;

                if (mView != null)
                    mView.OverlayCloseable = mOverlayClosable;
            }
        }

        public bool ButtonVisible
        {
            get => mButtonVisible;
            set
            {
                mButtonVisible = value;

                if (Button != null)
                    Button.Visible = mButtonVisible;
            }
        }

        public SetUIData Data
        {
            get => mData;
            set
            {
                mData = value;
                SetData(mData);
            }
        }

        public SetInfoPopupController() : base()
        {
        }

        public SetInfoPopupController(SetUIData data) : base()
        {
            mData = data;
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfSetInfoPopupView;

            mView.BG.Border = new SwfInterface.SwfNineSlice.BorderParams
            {
                Bottom = 0.3f,
                Top = 0.68f,
                Left = 0.48f,
                Right = 0.48f
            };

            mView.Anchor(Ixtarex.Engine.UI.Layout.HorizontalAnchor.Center, 0);
            mView.Anchor(Ixtarex.Engine.UI.Layout.VerticalAnchor.Center, 0);

            mView.Pop += OnViewPopped;

            mView.OverlayCloseable = mOverlayClosable;
            mView.Layer = UILayer.Popup;

            Button.ButtonTap += OnButtonTap;
            Button.Visible = mButtonVisible;
            Button.TF.SetText(Localization.ENTRY.BUTTON_VIEW_SET);

            mView.CloseBtn.ButtonTap += CloseBtn_ButtonTap;

            mView.SubtitleTF.IsUpperCase = true;
            // mData must be set before setup, through the constructor or Data, because AbilityType
            // is read here without a null check. The subtitle is set only here, not in SetData.
            mView.SubtitleTF.SetText(mData.AbilityType);

            SetData(mData);
        }

        private void SetData(SetUIData data)
        {
            if (mView != null && !mView.IsDisposed)
            {
                SetTitle(data.AbilityName);
                SetDescription(data.AbilityDesc);
                mView.Icon.SwapImage(data.TalismanImageId, UserInterface.UIUtils.MovieClipScaleMode.ConstrainAll);
                MinifigUIUtils.SetRankOnStarStrip(mView.Stars, data.Rank);
            }
        }

        private void CloseBtn_ButtonTap(object sender, EventArgs e)
        {
            PopIfTopmost();
        }

        public void SetTitle(string text)
        {
            Title?.SetText(text);
        }

        public void SetDescription(string text)
        {
            Description?.SetText(text);
        }

        public void SetButtonText(string text)
        {
            Button?.TF.SetText(text);
        }

        /// <summary>
        /// Unlike ButtonVisible, this does not store the value, so OnSetupView will not apply it
        /// later.
        /// </summary>
        public void SetButtonVisibility(bool isVisible) => Button.Visible = isVisible;

        private void OnButtonTap(object sender, EventArgs e)
        {
            PopIfTopmost();

            // The popup is popped before the details state is requested, and OnConfirm fires only
            // after that request.
            GSSetDetailsMode gsDetails = new GSSetDetailsMode(mData.StoreId, true);
            GameStateManager.Instance.GoToState<GSSetDetailsMode>(gsDetails);

            OnConfirm?.Invoke();
        }

        private void OnViewPopped(object sender, EventArgs e)
        {
            // Unsubscribes itself so OnDestroyed is raised once for each pop of this view.
            mView.Pop -= OnViewPopped;

            OnDestroyed?.Invoke();
        }
    }
}
