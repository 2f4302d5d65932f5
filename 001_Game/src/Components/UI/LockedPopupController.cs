/*
 * Runs a general-purpose notice popup with a title, a description, an optional confirm button and
 * an optional close button, and raises OnClose whenever its view is popped. The setters keep every
 * value in fields and apply it to the view only when the view exists; OnSetupView then applies the
 * stored values, so setters may be called before or after the push. The two static helpers build
 * common cases: SpawnGeneric shows a dismissible notice with an OK button, and
 * SpawnNonDismissibleGeneric shows one with no buttons, even when the popup manager does not exist
 * yet.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.LockedPopup;
using UserInterface;

namespace Game.Components.UI
{
	[AssociatedView(typeof(SwfLockedPopupView))]
	public class LockedPopupController : PopupController
	{
		// ================================== VARIABLES ================================== //
		public event Action OnClose;
		private SwfLockedPopupView	mView;
		/// <summary>
		/// These fields hold values set before the view exists; OnSetupView copies them onto the
		/// view.
		/// </summary>
		private UILayer				mLayer = UILayer.Popup;
		private String mTitleText = String.Empty;
		private String mDescriptionText = String.Empty;
		private Boolean mIsVisible = true;

		// ================================== PROPERTIES ================================= //
		public	Boolean IsOverlayCloseable { get; set; } = true;
		public ConfirmButton	Button => mView?.Btn;
		public CloseButton CloseButton => mView?.CloseBtn;
		private SwfTextfield	Title => mView?.TitleTF;
		private SwfTextfield	Description => mView?.DescriptionTF;
		private Boolean mCloseButtonVisible = true;

		/// <summary>
		/// Set through an object initializer before any push, only the stored flag changes;
		/// OnSetupView applies it later.
		/// </summary>
		public Boolean CloseButtonVisible {
			get => mCloseButtonVisible;
			set
			{
				mCloseButtonVisible = value;
				if (CloseButton != null)
					(CloseButton as DisplayObject).Visible = mCloseButtonVisible;
			}
		}


		// ================================== METHODS ==================================== //
		public void SetTitle(string text)
		{
			mTitleText = text;
			if (Title != null)
			{
				Title.SetText(mTitleText);
			}
		}

		public void SetDescription(string text)
		{
			mDescriptionText = text;
			if (Description != null)
			{
				Description.SetText(mDescriptionText);
			}
		}

		/// <summary>
		/// With no localization available, the formatted result is null and the description becomes
		/// null.
		/// </summary>
		public void SetDescription(string text, params object[] vars)
		{
			var localization = GameApplication.Instance.World.GetLocalization();
			SetDescription(localization?.FormatString(text, vars));
		}
		
		public void SetButtonText(string text)
		{
			Button?.TF.SetText(text);
		}

		public void SetButtonVisibility(bool isVisible)
		{
			mIsVisible = isVisible;
			if (Button != null)
			{
				Button.Visible = isVisible;
			}
		}
		
		public void SetLayer(UILayer layer)
		{
			mLayer = layer;
			if (mView != null)
			{
				mView.Layer = mLayer;
			}
		}

		public static void SpawnGeneric(string title, string description = null, Action callback = null)
		{
			if(string.IsNullOrEmpty(description))
			{
				description = Localization.ENTRY.DESCRIPTION_LOCKED;
			}
			var popup = new LockedPopupController();
			// The popup is pushed before the text is set; that works either way because the
			// setters store their values and OnSetupView applies them.
			popup.PushOnTop();
			popup.SetTitle(title);
			popup.SetDescription(description);
			popup.SetButtonText(Localization.ENTRY.BUTTON_OK);
			// The callback runs on any pop of the view, including an overlay tap, not only on the
			// OK button.
			popup.OnClose += () =>
			{
				callback?.Invoke();
			};
		}
		
		public static LockedPopupController SpawnNonDismissibleGeneric(string title, string description = "")
		{
			var popup = new LockedPopupController()
			{
				IsOverlayCloseable = false,
				CloseButtonVisible = false
			};

			// Without a popup manager the popup is queued, and its settings are applied in OnPush
			// because the view does not exist until then.
			if (UIPopupManager.Instance == null)
			{
				var pushedAction = new Action(() =>
				{
					popup.SetButtonVisibility(false);
					popup.SetTitle(title);
					popup.SetDescription(description);
					popup.SetLayer(UILayer.Popup);
				});

				popup.OnPush += pushedAction;
				UIPopupManager.QueuePopupBeforeCreated(popup);
			}
			else
			{
				popup.PushOnTop();
				popup.SetButtonVisibility(false);
				popup.SetTitle(title);
				popup.SetDescription(description);
				popup.SetLayer(UILayer.Popup);
			}
			// The popup is returned because it has no buttons and the overlay cannot close it, so
			// the caller has to pop it.
			return popup;
		}
		
		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfLockedPopupView;
			mView.BG.Border = new SwfNineSlice.BorderParams()
			{
				Bottom = 0.3f,
				Top = 0.68f,
				Left = 0.48f,
				Right = 0.48f
			};
			mView.Anchor(HorizontalAnchor.CENTER);
			mView.Anchor(VerticalAnchor.MIDDLE);
			// OnClose is tied to the view's Pop event, so it fires for the buttons, the overlay
			// and external pops alike.
			mView.Pop += OnViewPopped;
			mView.OverlayCloseable = IsOverlayCloseable;
			mView.Layer = mLayer;
			Button.ButtonTap += OnButtonTap;
			Button.Visible = mIsVisible;
			CloseButton.ButtonTap += OnCloseButtonTap;
			CloseButton.Visible = mCloseButtonVisible;
			Title.VAlign = TextFormatVAlign.CENTER;
			Description.VAlign = TextFormatVAlign.CENTER;
			Title.SetText(mTitleText);
			Description.SetText(mDescriptionText);
		}

		#region Events
		private void OnButtonTap(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_confirm");
			PopIfTopmost(true);
		}
		
		private void OnCloseButtonTap(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_close");
			PopIfTopmost(true);
		}

		
		private void OnViewPopped(object sender, EventArgs e)
		{
			// Unsubscribing first makes OnClose fire only once for each view.
			mView.Pop -= OnViewPopped;
			OnClose?.Invoke();
		}
		#endregion
	}
}
