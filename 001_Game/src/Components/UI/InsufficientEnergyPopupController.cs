/*
 * Shows a popup when the player runs out of an energy type and offers to buy a refill with hard
 * currency or to wait for it to regenerate. For age-restricted players who have used up every
 * allowed refresh, the buy and confirm buttons are hidden, and a wait button appears with a
 * countdown to the refresh-cap reset. Two timers redraw the regeneration countdown and the reset
 * countdown, and each one stops itself once the view is gone or disposed. Closing raises OnCancel
 * and buying raises OnBuy, each after the popup has been popped.
 */
using System;
using System.Text;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Util;
using SwfInterface;
using SwfInterface.InsufficientEnergy;
using UserInterface;

namespace Game.Components.UI
{
	[AssociatedView(typeof(SwfInsufficientEnergyPopupView))]
	public class InsufficientEnergyPopupController : PopupController
	{
		// ================================== VARIABLES ================================== //
		private SwfInsufficientEnergyPopupView	mView;
		private string							mEnergyType = "Energy";
		/// <summary>
		/// Drives the regeneration countdown in ReceiveTF; SetupEnergyTimer starts it for every
		/// setup.
		/// </summary>
		Timer									mEnergyTimer = new Timer(1000);
		/// <summary>
		/// Drives the cap-reset countdown; SetupRefreshLimitTimer starts it only in the restricted
		/// wait mode.
		/// </summary>
		Timer									mRefreshTimer = new Timer(1000);
		private string							mTitle = Localization.ENTRY.NEC_TITLE;
		private string							mActionLoc = string.Empty;
		private int								mRemainingRefreshes = 0;
		private int								mMaxRefreshes = 0;
		public event Action						OnBuy;
		public event Action						OnCancel;
		private StringBuilder					mTimerText = new StringBuilder();
		private StoreType 						mCategory = StoreType.None;

		// ================================== PROPERTIES ================================= //
		private int				mRefreshCost => EnergyUtils.GetRefreshCost();
		public CloseButton		CloseBtn => mView?.CloseBtn;
		public BuyButton		BuyBtn => mView?.BuyBtn;
		public ConfirmButton	ConfirmBtn => mView?.ConfirmBtn;
		private SwfTextfield	Title => mView?.TitleTF;
		private SwfTextfield	PayTF => mView?.PayTF;
		private SwfTextfield	ReceiveTF => mView?.ReceiveEnergyTF;


		// ================================== METHODS ==================================== //
		public InsufficientEnergyPopupController(string energyType)
		{
			mEnergyType = energyType;
			// This counter is loaded with the number of refreshes already used, so mMaxRefreshes
			// minus it gives the refreshes still left.
			mRemainingRefreshes = PlayerProfile.Instance.CoppaProfileData.EnergyTimesRefreshed;
			mMaxRefreshes = StoreManagerComponent.Instance.CoppaMaxEnergyRefreshed;
		}
		
		/// <summary>
		/// Runs the single-argument constructor first, then overrides its profile-derived counts
		/// and title with the values passed in.
		/// </summary>
		public InsufficientEnergyPopupController(string energyType, string title, string actionLoc, int remainingRefreshes, int maxRefreshes, StoreType category)
			: this(energyType)
		{
			this.mTitle = title;
			this.mCategory = category;
			this.mMaxRefreshes = maxRefreshes;
			this.mRemainingRefreshes = remainingRefreshes;
		}

		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfInsufficientEnergyPopupView;
			mView.Anchor(HorizontalAnchor.CENTER);
			mView.Anchor(VerticalAnchor.MIDDLE);
			mView.OverlayCloseable = true;
			
			// The wait mode applies when no refreshes are left: with a maximum of 3 and 3 used, 3
			// - 3 == 0; a maximum of 0 never triggers it.
			bool setupCoppaTimer = PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted() && mMaxRefreshes > 0 && mMaxRefreshes - mRemainingRefreshes == 0;
			
			// Coppa Restricted		// Show Energy Refresh Timer, replace Buy Button with a Wait Button.
			if(setupCoppaTimer)
			{
				mView.TimerCon.TF.SetText("RESETS IN: ");
				
				mView.TimerCon.Visible = true;
				mView.WaitButton.Visible = true;
				mView.WaitButton.TF.SetText(Localization.ENTRY.BUTTON_WAIT);
				mView.WaitButton.ButtonTap += OnClose;
				
				mView.WaitButton.TF.VAlign = TextFormatVAlign.CENTER;
				mView.ConfirmBtn.Visible = false;
				mView.BuyBtn.Visible = false;

				mView.PayTF.SetText(Localization.STORE.COPPA_ENERGY_LIMIT_DESC);
				
				SetupRefreshLimitTimer();
			}
			else
			{
				SetupMaxEnergyText();
				mView.TimerCon.Visible = false;
				mView.WaitButton.Visible = false;
			}

			// Determine if the refresh button should be shown
			if(PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted() && mMaxRefreshes > 0)
			{
				// Shows the refreshes left out of the maximum; with 1 of 3 used, this shows 2 and
				// 3, using the given highlight colour.
				mView.Refresh.RefreshesRemainingTF.SetText(Localization.ENTRY.ENERGY_REFRESHES_LEFT, (mMaxRefreshes - mRemainingRefreshes), mMaxRefreshes, "#f0c350");
			}
			else
			{
				mView.Refresh.Visible = false;
			}

			var itemTitle = GameDatabase.Instance?.GetItemTitle(mEnergyType);
			Title?.SetText(mTitle, itemTitle);
			
			// The confirm button gets the wait label in both modes, but the restricted wait mode
			// hides it and shows WaitButton in its place.
			ConfirmBtn.TF.SetText(Localization.ENTRY.BUTTON_WAIT);
			
			SetupEnergyTimer();
			SetCost();
			CloseBtn.ButtonTap += OnClose;
			ConfirmBtn.ButtonTap += OnClose;
			
			BuyBtn.ButtonTap += OnButtonTap;
			Title.VAlign = TextFormatVAlign.CENTER;
			ReceiveTF.VAlign = TextFormatVAlign.CENTER;
			PayTF.VAlign = TextFormatVAlign.CENTER;
			mView?.Icon.SwapImage(GameDatabase.Instance?.GetItemImage(mEnergyType));
		}

		public void SetText(string text)
		{
			mTitle = text;
			Title?.SetText(text);
		}
		
		public void SetCost()
		{
			CurrencyItem item = GameDatabase.Instance.TryGetCurrencyItem("HardCurrency");
			// The buy label combines the localized Buy text, an inline hard-currency icon and the
			// current refresh cost.
			BuyBtn?.TF.SetText("{0} <img style=\"vertical-align:middle;\" src=\"{1}\" width=\"45\", height=\"53\">{2}", Localization.ENTRY.BUTTON_BUY, item?.GetFullImagePathWithStroke(), mRefreshCost);
		}

		void SetupEnergyTimer()
		{
			// The display is updated once right after Start, so the text is correct before the
			// first tick.
			mEnergyTimer.Tick += (object sender, EventArgs args) => UpdateTimeRemaining();
			mEnergyTimer.Start();
			UpdateTimeRemaining();
		}
		void SetupRefreshLimitTimer()
		{
			mRefreshTimer.Tick += (object sender, EventArgs args) => UpdateRefreshLimitTimer();
			mRefreshTimer.Start();
			UpdateRefreshLimitTimer();
		}

		void UpdateRefreshLimitTimer()
		{
			// A missing or disposed view stops the timer, so ticks never write to a torn-down
			// view.
			if (mView?.IsDisposed ?? true)
			{
				mRefreshTimer?.Stop();
				return;
			}

			TimeChecker timeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("CoppaEnergyCapReset");
			if(timeChecker.IsRunning())
			{
				ServerTimeManager tm = ServerTimeManager.GetInstance();
				// The remaining time is measured against server time, not device time.
				mView.TimerCon.TimeTF.SetText(timeChecker.GetRemainingTime(tm.GetCurrentTime()).ToHumanReadableString());
			}
			else
			{
				ReceiveTF.SetText(string.Empty);
			}
		}

		void SetupMaxEnergyText()
		{
			CurrencyItem item = GameDatabase.Instance.TryGetCurrencyItem(mEnergyType);
			PayTF.SetText(Localization.ENTRY.ENERGY_PAY_TO_ADD, 
			              item?.GetFullImagePathWithStroke(),
			              GameDatabase.Instance.EnergyRefreshAmount);
		}
		
		void UpdateTimeRemaining()
		{
			if (mView?.IsDisposed ?? true)
			{
				mEnergyTimer?.Stop();
				return;
			}
			// Regeneration text appears only while the player is missing some energy of this type.
			Int32 rewardAmount = PlayerProfile.Instance.InventoryData.GetMissingEnergy(mEnergyType);

			if(rewardAmount > 0)
			{
				TimerProfileData timerData = PlayerProfile.Instance.TimerProfileData;
				// For energyType "Energy", this builds the checker name "PeriodicEnergyRegen".
				String timerType = "Periodic" + mEnergyType + "Regen";

				TimeChecker timeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(timerType);
				LogUtils.Assert(timeChecker != null, "Unable to find timer of type " + timerType + ".");
				if(timeChecker != null)
				{
					if(timeChecker.IsRunning())
					{
						ServerTimeManager tm = ServerTimeManager.GetInstance();
						
						ReceiveTF.SetText(Localization.ENTRY.ENERGY_RECEIVE_IN, 
										  timeChecker.GetRemainingTime(tm.GetCurrentTime()).ToHumanReadableString());
						return;
					}
				}
			}

			// Reached when no energy is missing, when no checker exists, or when the checker is
			// not running; any stale countdown is cleared.
			ReceiveTF.SetText(string.Empty);
		}

		#region Events
		private void OnClose(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_close");
			// The popup is popped before the event is raised, so handlers run with this popup
			// already off the stack.
			PopIfTopmost(true);
			OnCancel?.Invoke();
		}
		private void OnButtonTap(object sender, EventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_confirm");
			PopIfTopmost(true);
			OnBuy?.Invoke();
		}
		#endregion
	}
}
