/*
 * Asks the player to confirm spending an amount of a currency. For age-restricted players it may
 * instead show a countdown to the store reset with a wait button. OnSetupView picks the layout
 * from the age restriction and the remaining refreshes, fills in the text, hides the refresh area
 * when no refresh limit is given, and wires the buttons. Confirm raises OnConfirm, while close,
 * cancel and wait raise OnCancel, each after popping the popup if it is topmost. Store timer
 * updates for its own category refresh any shown time pane until the view leaves the stage.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.SpendConfirmation;
using System;
using System.Text;
using UserInterface;

namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfSpendConfirmationPopupView))]
    public class SpendConfirmationPopupController : PopupController
    {
        private SwfSpendConfirmationPopupView mView;

        public event Action OnConfirm;
        public event Action OnCancel;

        public CloseButton CloseBtn => mView?.CloseBtn;
        public ConfirmButton ConfirmBtn => mView?.ConfirmBtn;

        private SwfInterface.SwfTextfield Title => mView?.TitleTF;
        private SwfInterface.SwfTextfield Description => mView?.DescTF;

        private long mCost = 0;
        private string mActionLoc = string.Empty;
        private string mTitle = Localization.ENTRY.SPEND_CONFIRMATION_TITLE;
        private string mRefreshesRemainingText = Localization.ENTRY.SHOP_REFRESHES_LEFT;
        /// <summary>
        /// A maximum of zero, the short constructor's default, hides the refresh area and rules out
        /// the timer-only layout.
        /// </summary>
        private int mAttemptsUsed = 0;
        private int mMaxRefreshes = 0;
        /// <summary>
        /// A reused buffer that GetTimeString clears on every call.
        /// </summary>
        private StringBuilder mTimerText = new StringBuilder();
        private StoreType mCategory = StoreType.None;
        private StoreCurrency mCurrencyType = StoreCurrency.None;

        /// <summary>
        /// Lets an age-restricted player see the reset time pane even when the title is not the
        /// shop refresh title.
        /// </summary>
        private bool bShowTimerIfKid = false;

        public SpendConfirmationPopupController(long cost, StoreCurrency currencyType, string actionLoc)
        {
            mCost = cost;
            mActionLoc = actionLoc;
            mCurrencyType = currencyType;
        }

        /// <summary>
        /// An empty or null refreshRemainingText keeps the default localized refreshes-left text.
        /// </summary>
        public SpendConfirmationPopupController(long cost, string title, string actionLoc, int attemptsUsed, int maxRefreshes, StoreType category, StoreCurrency currencyType,
                                                string refreshRemainingText = "", bool showTimerIfKid = false) : this(cost, currencyType, actionLoc)
        {
            mTitle = title;
            mCategory = category;
            mMaxRefreshes = maxRefreshes;
            mAttemptsUsed = attemptsUsed;

            if (!string.IsNullOrEmpty(refreshRemainingText))
            {
                mRefreshesRemainingText = refreshRemainingText;
            }

            bShowTimerIfKid = showTimerIfKid;
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfSpendConfirmationPopupView;
            mView.Anchor(Ixtarex.Engine.UI.Layout.HorizontalAnchor.Center, 0);
            mView.Anchor(Ixtarex.Engine.UI.Layout.VerticalAnchor.Center, 0);

            mView.OverlayCloseable = true;
            mView.RemovedFromStage += MView_RemovedFromStage;

            Title?.SetText(mTitle);
            ConfirmBtn.TF.SetText(Localization.ENTRY.BUTTON_CONFIRM);

            mView.TimePane.Visible = false;

            bool ageRestricted = PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted();

            // Example: a maximum of 3 with 3 used leaves 0 and shows the timer layout, while 2
            // used does not. More used than the maximum gives a negative value, which also does
            // not trigger it.
            bool triggerTimer = ageRestricted && mMaxRefreshes > 0 && ((mMaxRefreshes - mAttemptsUsed) == 0);

            if (triggerTimer)
            {
                Description?.SetText(mActionLoc);
                mView.TimerCon.TF.SetText(Localization.STORE.RESETS_IN);
                mView.TimerCon.Visible = true;
                mView.WaitButton.Visible = true;

                mView.WaitButton.TF.SetText(Localization.ENTRY.BUTTON_WAIT);
                mView.WaitButton.ButtonTap += OnCloseButtonTap;
                mView.WaitButton.TF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Middle;

                mView.ConfirmBtn.Visible = false;
                mView.CancelButton.Visible = false;

                // This subscription is removed by the RemovedFromStage handler.
                StoreManagerComponent.Instance.OnStoreTimerUpdate += OnStoreTimerUpdated;
            }
            else
            {
                var loc = GameApplication.Instance.World.GetLocalization();
                CurrencyItem currencyItem = GameDatabase.Instance.TryGetCurrencyItem(mCurrencyType.ToString());
                // The message gets the cost, the action text and a currency icon path. A fixed
                // icon path is used when no currency item matches the currency's name.
                string desc = loc.FormatString(ageRestricted ? Localization.ENTRY.SPEND_CONFIRMATION_MESSAGE_COPPA : Localization.ENTRY.SPEND_CONFIRMATION_MESSAGE, 
                    mCost, mActionLoc, currencyItem?.GetFullImagePath() ?? "Menus/images/resources/currency/icon_hard_currency_stroke.png");

                if (ageRestricted)
                {
                    Description?.SetText(desc);

                    // The title string selects the variant: both refresh titles relabel cancel as
                    // wait, and the shop refresh title also relabels confirm as refresh.
                    bool isRefresh = mTitle == Localization.STORE.REFRESH_SHOP_TITLE;
                    if (isRefresh || bShowTimerIfKid)
                    {
                        StoreManagerComponent.Instance.OnStoreTimerUpdate += OnStoreTimerUpdated;
                        mView.TimePane.Visible = true;
                        mView.TimePane.TF.SetText(Localization.STORE.RESETS_IN);
                    }

                    if (isRefresh || mTitle == Localization.ENTRY.REFRESH_TITLE)
                    {
                        mView.CancelButton.TF.SetText(Localization.ENTRY.BUTTON_WAIT);
                        ConfirmBtn.TF.SetText(Localization.PVP.OPP_REFRESH);
                    }
                    else
                    {
                        mView.CancelButton.TF.SetText(Localization.ENTRY.BUTTON_CANCEL);
                    }
                }
                else
                {
                    Description?.SetText(desc);
                    mView.CancelButton.TF.SetText(Localization.ENTRY.BUTTON_CANCEL);
                }

                mView.TimerCon.Visible = false;
                mView.WaitButton.Visible = false;
            }

            /*Refresh Area*/
            if (mMaxRefreshes > 0)
            {
                // Shows the remaining refreshes (maximum minus used) and the maximum, with a color
                // value.
                mView.Refresh.RefreshesRemainingTF.SetText(mRefreshesRemainingText, mMaxRefreshes - mAttemptsUsed, mMaxRefreshes, "#f0c350");
            }
            else
            {
                // With no refresh limit the refresh area is hidden and the description is centered
                // vertically.
                mView.Refresh.Visible = false;
                Description.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Middle;
            }

            mView.CancelButton.TF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Middle;

            // In the timer layout the wait button also runs OnCloseButtonTap, so waiting counts as
            // a cancel.
            mView.CancelButton.ButtonTap += OnCloseButtonTap;
            CloseBtn.ButtonTap += OnCloseButtonTap;
            ConfirmBtn.ButtonTap += OnConfirmButtonTap;

            Title.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Middle;
        }

        private void MView_RemovedFromStage(object sender, EventArgs e)
        {
            StoreManagerComponent.Instance.OnStoreTimerUpdate -= OnStoreTimerUpdated;
        }

        private void OnCloseButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_close");

            PopIfTopmost();

            OnCancel?.Invoke();
        }

        private void OnStoreTimerUpdated(StoreType type, TimeSpan timeRemaining)
        {
            // Updates for other store categories are ignored. With the short constructor the
            // category stays None.
            if (type != mCategory)
                return;

            SetTime(timeRemaining);
        }

        private void SetTime(TimeSpan remaining)
        {
            // Only panes made visible during setup get text, and IsLocalized is turned off before
            // the formatted time is set.
            if (mView.TimerCon.Visible)
            {
                mView.TimerCon.TimeTF.IsLocalized = false;
                mView.TimerCon.TimeTF.SetText(GetTimeString(remaining));
            }

            if (mView.TimePane.Visible)
            {
                mView.TimePane.TimeTF.IsLocalized = false;
                mView.TimePane.TimeTF.SetText(GetTimeString(remaining));
            }
        }

        private string GetTimeString(TimeSpan raw)
        {
            mTimerText.Clear();

            // Units are picked by size: 1 day 5 hours gives "1d 5h", 3 hours 20 minutes gives "3h
            // 20m", and 4 minutes 7 seconds gives "4m 7s" through the custom TimeSpan format.
            // TotalDays and TotalHours are truncated.
            if (raw.Days > 0)
            {
                mTimerText.AppendFormat("{0}d {1}h", (int)raw.TotalDays, (int)raw.Hours);
            }
            else if (raw.Hours > 0)
            {
                mTimerText.AppendFormat("{0}h {1}m", (int)raw.TotalHours, (int)raw.Minutes);
            }
            else
            {
                mTimerText.AppendFormat("{0}", raw.ToString("m\\m\\ s\\s"));
            }

            return mTimerText.ToString();
        }

        private void OnConfirmButtonTap(object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound("play_menu_confirm");

            PopIfTopmost();

            OnConfirm?.Invoke();
        }
    }
}
