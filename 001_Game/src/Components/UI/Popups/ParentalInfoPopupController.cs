/*
 * Shows the parental information text in a scrollable single-item list, choosing the text by
 * platform and by whether the country code is IT. When created with forceRead, the button accepts
 * only after the list has been scrolled to the very end. An earlier tap switches the instruction
 * text to a warning colour and starts a timer that restores it. The scroll bar follows the list
 * position while scrolling and fades out once the list goes idle. BanMessagePopup reuses the same
 * view with a caller-supplied title and body and a customer care button.
 */
using Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using lannelia;
using SwfInterface.ParentalInfoPopup;
using System;
using UserInterface;
using Timer = Ixtarex.Engine.UI.Flash.Display.Timer;

namespace Game.Components.UI.Popups
{
    [AssociatedView(typeof(SwfParentalInfoPopupView))]
    public class ParentalInfoPopupController : PopupController
    {
        protected SwfParentalInfoPopupView mView;

        public event EventHandler OnAcceptTapped;


        protected string mTitleText = string.Empty;

        protected string mInfoText = string.Empty;

        /// <summary>
        /// Tag shared by the scroll bar tweens so that KillAllByTag can cancel a pending fade.
        /// </summary>
        private const int kMFTag = 90210;
        /// <summary>
        /// bForceRead makes reading to the end mandatory. bHasReachedEnd becomes true once the list
        /// reports a scroll position of exactly 1.0, and nothing here resets it.
        /// </summary>
        bool bForceRead = false;
        bool bHasReachedEnd = false;
        //The timer instance to tackle the warning message appearance
        Timer mWarningTimer = new Timer(1000);

        public ParentalInfoPopupController(bool forceRead = false) : base()
        {
            bForceRead = forceRead;
            // Unsubscribed in OnParentalInfoPopped, which also stops the warning timer.
            OnPop += OnParentalInfoPopped;
        }

        protected override void OnSetupView(UserInterface.IUIView view)
        {
            mView = view as SwfParentalInfoPopupView;
            mView.OverlayCloseable = false;

            mView.VAnchor = VerticalAnchor.CENTER;
            mView.HAnchor = HorizontalAnchor.CENTER;

            mView.Btn.TF.SetText(bForceRead ? Game.Localization.ENTRY.BUTTON_ACCEPT : Game.Localization.ENTRY.BUTTON_OK);
            mView.Btn.ButtonTap += OnButtonTapped;

            // hook scroll bar to scroll list
            mView.ListScrollBar.Y = mView.InfoList.Y;
            // Places the scroll bar level with the list's top, 10 units to the right of its right
            // edge.
            mView.ListScrollBar.X = mView.InfoList.X + mView.InfoList.Width + 10;

            InitList();
            SetData();
        }

        private void InitList()
        {
            mView.InfoList.Init(typeof(InfoItemTextField), new VerticalLayout(), true);
            mView.InfoList.List.Snap = false;
            mView.InfoList.OnItemSet += OnListItemSet;
            mView.InfoList.OnScroll += (CSScrollEventArgs obj) => OnListScroll(mView.ListScrollBar, kMFTag, obj);
            mView.InfoList.OnIdle += () => OnListIdle(mView.ListScrollBar, kMFTag);
            mView.InfoList.ListPadding = new ListPadding(0, 20);

            mView.InfoList.RemoveMask();

            // Converts a 25-unit fade into a fraction of the list height. A 500-high list gives
            // 0.05, so the gradient stops are 0, 0.05, 0.95 and 1 and both edges fade.
            float arrowHeight = 25.0f / mView.InfoList.Height;
            mView.InfoList.AddGradientMask(new[] { 0.0f, arrowHeight, 1.0f - arrowHeight, 1.0f });
        }

        protected virtual void SetData()
        {
            /* Select the Text that will be used */
            var platformType = Ixtarex.Engine.PlatformInfo.CurrentPlatform;
            var countryCode =
                OnlineLibsUtilsSystemExt.GetCountryCodeWithCoppaOverride(OizysManager.GetSystem<OnlineLibsUtilsSystem>());
            // Only the exact code IT selects the Italian variants.
            var mustBeItalian = countryCode == "IT";

            mTitleText = Game.Localization.Coppa.Parental_Info_Title;
            switch (platformType)
            {
                case Ixtarex.Engine.PlatformInfo.PlatformType.Android:
                    mInfoText = mustBeItalian ? Game.Localization.Coppa.Parental_Info_Android_Italy : Game.Localization.Coppa.Parental_Info_Android;
                    break;

                case Ixtarex.Engine.PlatformInfo.PlatformType.iOS:
                    mInfoText = mustBeItalian ? Game.Localization.Coppa.Parental_Info_iOS_Italy : Game.Localization.Coppa.Parental_Info_iOS;
                    break;

                default:
                    mInfoText = mustBeItalian ? Game.Localization.Coppa.Parental_Info_Android_Italy : Game.Localization.Coppa.Parental_Info_Android;
                    Common.LogUtils.Info("Device is neither Android nor iOS; defaulting to show Android coppa text.");
                    break;
            }

            //specific set of values in for this configuration
            mView.TitleTF.SetText(mTitleText);
            // Without forceRead the instruction line is blank, so the warning colour change never
            // has visible text.
            mView.InstructionTF.SetText(bForceRead ? Game.Localization.Coppa.PLEASE_READ : string.Empty);

            // The whole text is shown as one list item, which OnListItemSet fills in.
            mView.InfoList.DataLength = 1;
            // Removing the handler before adding it keeps a single subscription if SetData runs
            // more than once.
            mWarningTimer.Tick -= OnWarningTimerTick;
            mWarningTimer.Tick += OnWarningTimerTick;
        }

        private void OnWarningTimerTick(object sender, EventArgs e)
        {
            mWarningTimer.Stop();
            // Restores the instruction colour after a refused tap. Stopping first makes each
            // restart produce one tick.
            mView.InstructionTF.TextColor = 0xFFFFFF;

        }

        private void OnListScroll(ScrollBar scrollBar, int tweenTag, CSScrollEventArgs obj)
        {
            TweenMax.KillAllByTag(tweenTag);
            // Any scroll makes the bar fully opaque and cancels a fade that is pending or running.
            scrollBar.Alpha = 1.0f;

            UpdateScrollBarPosition(scrollBar, obj.Percent);
            // Only an exact 1.0 counts as reaching the end.
            if (obj.Percent == 1.0f)
            {
                bHasReachedEnd = true;
            }
        }

        //makes the scroll bar dissapear
        private void OnListIdle(ScrollBar scrollBar, int tweenTag)
        {
            TweenMax.KillAllByTag(tweenTag);
            // Fades the bar out after a delay. A scroll in the meantime kills this tween and shows
            // the bar again.
            TweenLite.To(scrollBar, 500, new TweenLiteArgs() { Delay = 500, Alpha = 0 }, tweenTag);
        }

        private void UpdateScrollBarPosition(ScrollBar target, float percentage)
        {
            // Maps 0 to 1 onto the list's free height. With list Y 100, height 400 and bar height
            // 50, a value of 0.5 gives Y = 100 + 350 × 0.5 = 275.
            target.Y = mView.InfoList.Y + (mView.InfoList.Height - target.Height) * percentage;
        }

        #region Handlers

        protected void OnListItemSet(Ixtarex.Engine.UI.Flash.Display.MovieClip sender, int index)
        {
            InfoItemTextField item = sender as InfoItemTextField;

            item.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.WordWrap;
            item.SetText(mInfoText);
        }

        #endregion

        internal virtual void OnButtonTapped(object sender, EventArgs e)
        {
            // Without forceRead the tap is always accepted; with it, the tap is accepted only once
            // the end has been reached.
            bool isAllowableToExit = !bForceRead || (bForceRead && bHasReachedEnd);
            if (isAllowableToExit)
            {
                // PopIfTopmost is called before OnAcceptTapped fires, so listeners run after the
                // pop request.
                PopIfTopmost(true);
                OnAcceptTapped?.Invoke(this, e);
            }
            else
            {
                mView.InstructionTF.TextColor = 0xFF4E00;
                mWarningTimer.Restart();
            }
        }

        private void OnParentalInfoPopped()
        {
            OnPop -= OnParentalInfoPopped;

            if (mWarningTimer != null)
            {
                mWarningTimer.Stop();
            }
        }
    }
}

/* ALTERNATIVE OBJECT FOR SHOWING DIFFERENT SIZES OF PARENTAL INFO */
namespace Game.Components.UI.Popups
{
    /// <summary>
    /// Shows ban messages using the parental info view. Title and Body must be set before the view
    /// is set up, because SetData reads the title then and OnListItemSet shows Body as the list
    /// text. This SetData skips the platform text, the instruction line and the warning timer. The
    /// button raises only OnCustomerCareTapped, with no pop and no scroll check.
    /// </summary>
    public class BanMessagePopup : ParentalInfoPopupController
    {
        public event Action OnCustomerCareTapped;

        public string Title { set { mTitleText = value; } }
        public string Body { set { mInfoText = value; } }

        protected override void SetData()
        {
            mView.TitleTF.SetText(mTitleText);
            mView.InfoList.DataLength = 1;

            mView.OverlayCloseable = false;
            mView.Layer = UILayer.Popup;

            mView.InfoList.DataLength = 1;
            mView.Btn.TF.SetText(Game.Localization.ENTRY.BUTTON_CUSTOMER_CARE);
        }
        internal override void OnButtonTapped(object sender, EventArgs e)
        {
            OnCustomerCareTapped?.Invoke();
        }
    }
}
