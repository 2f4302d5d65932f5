/*
 * Shows a locked popup that cannot be closed, with a title, a description, a confirm button and a
 * spinner drawn over that button. OnSetupView links the button to OnConfirm and starts the
 * spinner; when the view pops, the spinner is stopped and OnDestroyed is raised.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine;
using UserInterface;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.LockedPopup;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfLockedPopupView))]
	public class ConnectionLostPopupController : PopupController
	{
		private SwfLockedPopupView mView;
		public ConfirmButton Button => mView?.Btn;

		private SwfTextfield Title => mView?.TitleTF;
		private SwfTextfield Description => mView?.DescriptionTF;

		public event Action OnConfirm;
		public event Action OnDestroyed;
		private Spinner mSpinner;

		/// <summary>
		/// Spawns a LockedPopupController, not this class, with the generic locked description.
		/// </summary>
		public static void SpawnGeneric(string title, Action callback = null) => LockedPopupController.SpawnGeneric(title, Localization.ENTRY.DESCRIPTION_LOCKED, callback);

		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfLockedPopupView;
			mView.BG.Border = new SwfNineSlice.BorderParams { Bottom = 0.3f, Top = 0.68f, Left = 0.48f, Right = 0.48f };
			mView.Anchor(HorizontalAnchor.LEFT, 0f);
			mView.Anchor(VerticalAnchor.TOP, 0f);
			mView.Pop += OnViewPopped;
			// Neither tapping the overlay nor a close button can dismiss this popup.
			mView.OverlayCloseable = false;
			mView.CloseBtn.Visible = false;
			Button.ButtonTap += OnButtonTap;
			Title.VAlign = TextFormatVAlign.MIDDLE;
            Description.VAlign = TextFormatVAlign.MIDDLE;

            // The spinner's centre is the button's centre plus the view position; e.g. a view at
            // (100,50) with a 200x60 button at (20,30) gives (220,110).
            var spinner = new Vector2(mView.X + Button.X + Button.Width / 2f, mView.Y + Button.Y + Button.Height / 2f);
			mSpinner = new Spinner("Menus/images/loadscreens/rocket_spinner.png", spinner);
			mSpinner.Start();
		}

		public void SetTitle(string text) => Title?.SetText(text);
		public void SetDescription(string text) => Description?.SetText(text);
		public void SetButtonText(string text) => Button?.TF.SetText(text);
		public void SetButtonVisibility(bool isVisible)
		{
			if (Button != null)
			{
				Button.Visible = isVisible;
			}
		}

		private void OnButtonTap(object sender, EventArgs e) => OnConfirm?.Invoke();

		private void OnViewPopped(object sender, EventArgs e)
		{
			mSpinner?.Stop();
			// Unsubscribes so a repeated Pop event does not raise OnDestroyed again.
			mView.Pop -= OnViewPopped;
			OnDestroyed?.Invoke();
		}
	}
}
