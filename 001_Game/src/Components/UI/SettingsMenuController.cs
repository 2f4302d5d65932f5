/*
 * Builds and drives an in-game settings menu with two screens, a connect screen and a settings
 * screen, switched by a bottom-bar radio. OnSetupView wires everything in order: bottom-bar tabs
 * first, so mMenuMap is filled, then the screens, then focus on the Settings tab, which hides
 * every other mapped screen. Sound sliders, toggles and the graphics radio write through to
 * GameSoundManager, PlayerProfile settings and GraphicSliderSettings. A graphics change is held in
 * mQualitySelected until a confirmation popup applies it. Cancelling that popup, or closing the
 * warning popup, reselects the current quality on the radio.
 */
using System;
using SwfInterface;

using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

using lannelia;
using static lannelia.SocialSystem;

using Common;
using UserInterface;

using SwfInterface.Settings;

using System.Diagnostics;
using System.Collections.Generic;

using Game.Components.UI.Popups;
using Ixtarex.Engine.Math;


namespace Game.Components.UI
{
    [AssociatedView(typeof(SwfSettingsMenuView))]
    public class SettingsMenuController : MenuController
    {

        /// <summary>
        /// Fetched once at construction; each browser-link handler calls it with ?., so those
        /// buttons do nothing when the system is absent.
        /// </summary>
        private lannelia.IGBSystem mBrowser = global::OizysManager.GetSystem<lannelia.IGBSystem>();


		#region    //-------- Data field --------

        /// <summary>
        /// Maps each bottom-bar tab to the screen it shows; FocusOn makes only the screen of the
        /// focused tab visible.
        /// </summary>
        private Dictionary<BottomBarCheckBox, SwfMovieClip> mMenuMap { get; } = new Dictionary<BottomBarCheckBox, SwfMovieClip>();
		private SwfSettingsMenuView mView;

		/// <summary>
		/// Login flags read by the login button handlers to choose logout when true and login when
		/// false; kept in step with the labels by the Set*Login methods.
		/// </summary>
		private bool bFacebookLogin		= false;
        private bool bGameCenterLogin	= false;
        private bool bGooglePlayLogin	= false;



        /// <summary>
        /// The SFX slider; its OnTriggerDragSFX event is subscribed, so dragging it plays periodic
        /// feedback sounds, unlike the music slider.
        /// </summary>
        private SoundBarController mSFXBarController; 
        

        private SoundBarController mMusicBarController;

        /// <summary>
        /// Radio button names in quality order: index 0 is BetterPerformance (-1), 1 is Optimal, 2
        /// is BetterVisual. The same strings are the cases in OnGraphicsRadioChanged.
        /// </summary>
        private static string[] kGraphicsSettings = new string[] { "Low", "Medium", "High" };

        public  GraphicSliderSettings mGraphicSliderSettings = new GraphicSliderSettings();

        /// <summary>
        /// Quality chosen on the radio but not yet applied; ApplyChangedQuality reads it when the
        /// confirmation popup is accepted.
        /// </summary>
        public  GraphicSliderSettings.VisualQuality mQualitySelected;

		#endregion //----- End of data fields -----



		protected override void OnSetupView (UserInterface.IUIView view)
		{
			mView = view as SwfSettingsMenuView;

			mView.Anchor (HorizontalAnchor.CENTER	, 0);

            // Must run before FocusOn below, since FocusOn hides or shows screens only through the
            // entries in mMenuMap.
            SetupBottomButtons();
			SetupScreens();

			FocusOn(mView.BottomBar.Settings, forceRefresh: false);
		}
		
		protected override void OnFocusIn ()
		{
            GameSoundManager.Instance.PlaySound("IGM_ON");
            base.OnFocusIn ();
		}

        protected override void OnFocusOut()
        {
            GameSoundManager.Instance.PlaySound("IGM_OFF");
            base.OnFocusOut();
        }

        private void SetupBottomButtons()
        {
            // Dictionary.Add throws on a duplicate key, so clearing first lets this setup run
            // again without failing.
            mMenuMap.Clear();
            SetupBottomButton(mView.BottomBar.GLConnect, Localization.ENTRY.IXTAREX_CONNECT_TITLE, mView.GLConnect);

            // The UWP screen is never mapped to a tab, so FocusOn never shows it; it is hidden
            // here once.
            mView.UWPSettings.Visible = false;

            SetupBottomButton(mView.BottomBar.Settings, Localization.ENTRY.TITLE_SETTINGS, mView.Settings);

            mView.Settings.Anchor(VerticalAnchor.CENTER, 0);
            mView.GLConnect.Anchor(VerticalAnchor.CENTER, 0);
            mView.BG.Anchor(VerticalAnchor.CENTER, 0);

            mView.BottomBar.Anchor(HorizontalAnchor.CENTER, 0);
            mView.BottomBar.Anchor(VerticalAnchor.BOTTOM, 10);

            // Subscribed after both tabs are registered, so tab taps are routed through
            // OnFocusChanged to FocusOn.
            mView.BottomBar.OnSelectedButtonChanged += OnFocusChanged;
        }

        private void SetupScreens ()
        {
            SetupLoginData ();

            SetupSettingsButton (mView.GLConnect.CustomerCareBtn, Localization.ENTRY.BUTTON_CUSTOMER_CARE    , OnCustomerCareBtnClicked);
            SetupSettingsButton (mView.GLConnect.TermsBtn       , Localization.ENTRY.TERMS_OF_USE           , OnTermsBtnClicked);
            SetupSettingsButton (mView.GLConnect.EulaBtn        , Localization.ENTRY.END_USER_LICENSE_AGREEMENT, OnEulaBtnClicked);
            SetupSettingsButton (mView.GLConnect.PrivacyBtn     , Localization.ENTRY.PRIVACY_POLICY         , OnPrivacyBtnClicked);
            SetupSettingsButton (mView.GLConnect.CreditsBtn     , Localization.ENTRY.TITLE_CREDITS          , OnCreditsBtnClicked);
            SetupSettingsButton (mView.GLConnect.ParentalBtn    , Localization.ENTRY.BUTTON_PARENTAL_INFO   , OnParentalInfoBtnClicked);
            SetupSettingsButton (mView.GLConnect.ForumBtn       , Localization.ENTRY.BUTTON_FORUM           , OnForumBtnClicked);
            SetupSettingsButton (mView.GLConnect.ContactBtn     , Localization.ENTRY.BUTTON_CONTACT		    , OnContactBtnClicked);

			// The forum button takes the contact button's place, and the contact button is hidden.
			mView.GLConnect.ForumBtn.X = mView.GLConnect.ContactBtn.X;
			mView.GLConnect.ForumBtn.Y = mView.GLConnect.ContactBtn.Y;
            mView.GLConnect.ContactBtn.Visible = false;

			GameSoundManager lGameSoundManager = GameSoundManager.Instance;

            // Both sliders start at the stored volumes and are enabled only when sound is not
            // muted. Handlers are attached after construction, so the constructor's own UpdateBar
            // calls do not write volumes back.
            mSFXBarController = new SoundBarController(mView.Settings.SFXBar, lGameSoundManager.SFXVolume, !lGameSoundManager.IsMute);
            mMusicBarController = new SoundBarController(mView.Settings.MusicBar, lGameSoundManager.MusicVolume, !lGameSoundManager.IsMute);

            mSFXBarController.OnUpdatePercent += OnSFXBarUpdate;
            mSFXBarController.OnTriggerDragSFX +=  TriggerDragSFX;
            mMusicBarController.OnUpdatePercent += OnMusicBarUpdate;

            mView.Settings.SoundTitleTF.SetText(Localization.ENTRY.SETTINGS_SOUND_TITLE);
            mView.Settings.GraphicsTitleTF.SetText(Localization.ENTRY.SETTINGS_GRAPHICS);
            mView.Settings.LanguageTitleTF.SetText(Localization.ENTRY.SETTINGS_LANGUAGE);
            mView.Settings.NotificationsTitleTF.SetText(Localization.ENTRY.SETTINGS_NOTIFICATIONS);
            mView.Settings.ChatTitleTF.SetText(Localization.ENTRY.SETTINGS_CHAT);
            mView.Settings.DownloadTitleTF.SetText(Localization.ENTRY.SETTINGS_DOWNLOAD_DATA);

            mView.Settings.SoundMasterTF.SetText(Localization.ENTRY.SETTINGS_MASTER);
            mView.Settings.SoundSFXTF.SetText(Localization.ENTRY.SETTINGS_SFX);
            mView.Settings.SoundMusicTF.SetText(Localization.ENTRY.SETTINGS_MUSIC);

            mView.Settings.ChatMasterTF.SetText(Localization.ENTRY.SETTINGS_MASTER);
            mView.Settings.ChatPreviewTF.SetText(Localization.ENTRY.BUTTON_PREVIEW);

            // The language label is fixed text, not a localization entry.
            mView.Settings.LanguageCurrentTF.SetText("English");

            mView.Settings.GraphicsLowTF.SetText(Localization.ENTRY.SETTINGS_PERFORMANCE);
            mView.Settings.GraphicsHighTF.SetText(Localization.ENTRY.SETTINGS_QUALITY);

            // Toggles given no handler (the two chat toggles) become greyed, non-interactive
            // controls; the others persist their state on change.
            SetupToggleButton(mView.Settings.SoundMasterToggle          , !lGameSoundManager.IsMute                         		, OnSoundMasterToggleClicked);
            SetupToggleButton(mView.Settings.NotificationToggle         , PlayerProfile.Instance.SettingsProfileData.NotificationsSetting , OnNotificationsToggleClicked);
            SetupToggleButton(mView.Settings.ChatMasterToggle           , false                                             );
            SetupToggleButton(mView.Settings.ChatPreviewToggle          , false                                             );
            SetupToggleButton(mView.Settings.DownloadToggle             , PlayerProfile.Instance.SettingsProfileData.DownloadOverData, OnDownloadOverDataToggleClicked);

            SetupGraphicsRadio();

			// Runs after the toggles are set up, so its visibility choices are not overwritten by
			// the setup above.
			HideSectionsByPlatformAndAge ();

            // The chat rows are hidden on every platform, on top of being non-interactive.
            mView.Settings.ChatMasterTF.Visible = false;
            mView.Settings.ChatMasterToggle.Visible = false;
            mView.Settings.ChatPreviewTF.Visible = false;
            mView.Settings.ChatTitleTF.Visible = false;
            mView.Settings.ChatPreviewToggle.Visible = false;
        }

        /// <summary>
        /// Only iOS checks the Game Center session and only Android checks the GameAPI session; on
        /// other platforms those flags are false. Facebook is checked everywhere.
        /// </summary>
        private void SetupLoginData ()
        {
            mView.GLConnect.Facebook.LogInBtn  .ButtonTap += OnFacebookLoginBtnClicked;
            mView.GLConnect.GooglePlay.LogInBtn.ButtonTap += OnGooglePlayLoginBtnClicked;

            var lPlatformType = PlatformInfo.CurrentPlatform;

            bool lFacebookLogin		= SNSManager.GetInstance().IsLoggedIn (SNS.Facebook);
            bool lGameCenterLogin	= lPlatformType == PlatformInfo.PlatformType.iOS		? SNSManager.GetInstance().IsLoggedIn (SNS.GameCenter)	: false;
            bool lGooglePlayLogin	= lPlatformType == PlatformInfo.PlatformType.Android	? SNSManager.GetInstance().IsLoggedIn (SNS.GameAPI)	: false;

            SetFacebookLogin     (lFacebookLogin);
            SetGameCenterLogin   (lGameCenterLogin);
            SetGooglePlayLogin   (lGooglePlayLogin);
        }

        /// <summary>
        /// Keeps the flag and the two labels in step: connected shows a log-out caption, not
        /// connected shows a log-in caption.
        /// </summary>
        private void SetFacebookLogin (bool loggedIn)
        {
            bFacebookLogin = loggedIn;
            mView.GLConnect.Facebook.ConnectedTF.SetText (loggedIn ? Localization.ENTRY.SETTINGS_CONNECTED : Localization.ENTRY.SETTINGS_NOT_CONNECTED);

            LogInButton liKey = mView.GLConnect.Facebook.LogInBtn;

            liKey.TF.SetText (loggedIn ? Localization.ENTRY.BUTTON_LOG_OUT : Localization.ENTRY.BUTTON_LOG_IN);
        }

        private void SetGameCenterLogin (bool loggedIn)
        {
            bGameCenterLogin = loggedIn;
            mView.GLConnect.GameCenter.ConnectedTF.SetText (loggedIn ? Localization.ENTRY.SETTINGS_CONNECTED : Localization.ENTRY.SETTINGS_NOT_CONNECTED);
            // The info line is emptied when connected and shows the login hint otherwise.
            mView.GLConnect.GameCenter.InfoTF.SetText (loggedIn ? string.Empty : Localization.ENTRY.SETTINGS_GC_LOG_IN);
        }

        private void SetGooglePlayLogin (bool loggedIn)
        {
            bGooglePlayLogin = loggedIn;
            mView.GLConnect.GooglePlay.ConnectedTF.SetText (loggedIn ? Localization.ENTRY.SETTINGS_CONNECTED : Localization.ENTRY.SETTINGS_NOT_CONNECTED);

            LogInButton liKey  = mView.GLConnect.GooglePlay.LogInBtn;

            liKey.TF.SetText (loggedIn ? Localization.ENTRY.BUTTON_LOG_OUT : Localization.ENTRY.BUTTON_LOG_IN);
        }
        
        /// <summary>
        /// A button with no handler is left disabled, so the caller passes null to show a
        /// label-only button.
        /// </summary>
        private void SetupSettingsButton (GenericButton btn, string loc, EventHandler tapEvt = null)
        {
            btn.TF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.CENTER;
            btn.TF.SetText (loc);

            if (tapEvt != null) {
                btn.ButtonTap += tapEvt;
            }

            btn.Disabled = tapEvt == null;
        }

        /// <summary>
        /// The state is set before the handler is attached, so the initial state is never reported
        /// back as a user change.
        /// </summary>
        private void SetupToggleButton (ToggleCheckBox checkBox, bool isOn = false, SwfCheckBox.StateChangedDelegate stateChangeEvt = null)
        {
            checkBox.SetCheckState (isOn, false);

            checkBox.On.TF.SetText (Localization.ENTRY.BUTTON_ON);
            checkBox.Off.TF.SetText (Localization.ENTRY.BUTTON_OFF);

            if (stateChangeEvt != null) {
                checkBox.OnStateChanged += stateChangeEvt;
            }

            // Without a handler the toggle ignores input and draws at half alpha, which marks it
            // as read-only.
            checkBox.MouseEnabled = checkBox.MouseChildren = stateChangeEvt != null;

            checkBox.Alpha = (stateChangeEvt != null) ? 1 : 0.5f;
        }

        private void SetupGraphicsRadio ()
        {
            mGraphicSliderSettings.Init();

            SetupGraphicsSetting ();
        }

        /// <summary>
        /// Both the checked and unchecked faces get the same caption, so the label does not change
        /// when the tab is selected.
        /// </summary>
        private void SetupBottomButton (BottomBarCheckBox chk, string text, SwfMovieClip screenMC)
        {
            chk.On.TF.VAlign = chk.Off.TF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.CENTER;
            chk.On.TF.SetText (text);
            chk.Off.TF.SetText (text);

            mMenuMap.Add (chk, screenMC);
        }

		private void HideSectionsByPlatformAndAge ()
		{
			var lPlatformType = PlatformInfo.CurrentPlatform;

            bool isApple   = lPlatformType == PlatformInfo.PlatformType.iOS;

            // The graphics section is hidden on iOS and shown on other platforms.
            mView.Settings.GraphicsTitleTF  .Visible = !isApple;
            mView.Settings.GraphicsLowTF    .Visible = !isApple;
            mView.Settings.GraphicsHighTF   .Visible = !isApple;
            mView.Settings.GraphicsRadio    .Visible = !isApple;

            bool isAgeRestricted = PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted();

            // All three social login panels are hidden on every platform, whatever the login state
            // found in SetupLoginData.
            mView.GLConnect.GameCenter  .Visible = false;
            mView.GLConnect.GooglePlay  .Visible = false;
            mView.GLConnect.Facebook    .Visible = false;

            // Age-restricted players get no forum button and no notification setting.
            mView.GLConnect.ForumBtn.Visible = !isAgeRestricted;

			mView.Settings.NotificationsTitleTF.Visible = mView.Settings.NotificationToggle.Visible = !isAgeRestricted;
		}

        /// <summary>
        /// current is the name of the newly selected tab; it is resolved to its checkbox, and null
        /// is ignored by FocusOn.
        /// </summary>
        private void OnFocusChanged(SwfRadio sender, string previous, string current)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");
            FocusOn(sender.GetButtonByName<BottomBarCheckBox>(current));
        }

        /// <summary>
        /// Re-applies focus from the tab the bar currently reports as selected, by looking the
        /// child up by name.
        /// </summary>
        private void RefreshFocus()
        {
            BottomBarCheckBox lCurrentChecked = (BottomBarCheckBox)mView.BottomBar.GetChildByName(mView.BottomBar.SelectedButton);
            FocusOn(lCurrentChecked);
        }
        
        private void FocusOn(BottomBarCheckBox chk, bool forceRefresh = false)
        {
            if (chk == null)
                return;

            // Sets the bar's selection by name, then shows exactly one mapped screen. For example,
            // focusing the Settings tab shows the settings screen and hides the connect screen.
            mView.BottomBar.SelectedButton = chk.Name;

            foreach(var targetKVP in mMenuMap) {
                targetKVP.Value.Visible = targetKVP.Key == chk;
            }
        }

        private void OnCreditsBtnClicked (object sender, EventArgs e)
        {
            GameSoundManager.Instance.PlaySound ("play_menu_confirm");

            var gsManager = GameStateManager.Instance;

            // The credits state is entered only when a state manager exists; otherwise the tap
            // just plays the confirm sound.
            if (gsManager != null)
                gsManager.GoToState<GSCredits>(new GSCredits());
        }

        private void OnCustomerCareBtnClicked (object sender, EventArgs e)
        {
            mBrowser?.ShowCustomerCare ();
        }

        private void OnPrivacyBtnClicked(object sender, EventArgs e)
        {
            mBrowser?.ShowPrivacyPolicy();
        }

        private void OnEulaBtnClicked(object sender, EventArgs e)
        {
            mBrowser?.ShowEULA();
        }

        private void OnTermsBtnClicked(object sender, EventArgs e)
        {
            mBrowser?.ShowTermsOfUse();
        }

        private void OnContactBtnClicked(object sender, EventArgs e)
        {
            mBrowser?.IGBOpenURL("http://www.studio.example/customer-support-contacts/");
        }

        private void OnForumBtnClicked(object sender, EventArgs e)
        {
            // The button is hidden for restricted players, and this check still refuses to open
            // the forum if it is reached.
            if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted()) {
                LogUtils.Error("Player age is restricted, we shouldn't allow going to forum!!!");
            } else
                mBrowser?.IGBOpenURL("https://forum.studio.example/index.php?f=2387&sid=&curpage=flist");
        }

        private void OnParentalInfoBtnClicked(object sender, EventArgs e)
        {
            new ParentalInfoPopupController(false).PushQueued();
        }

        /// <summary>
        /// A logout is awaited here, and the button and spinner are restored after it. A login
        /// hands the spinner to the login flow, and the callback only re-enables the button. In
        /// both cases the label changes only on success.
        /// </summary>
        private async void OnFacebookLoginBtnClicked(object sender, EventArgs e)
        {
            if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted()) {
                LogUtils.Error("Player age is restricted, we shouldn't allow SNS login!!!");
                return;
            }

            // Disabling the button first blocks a second tap while the request is running.
            mView.GLConnect.Facebook.LogInBtn.Disabled = true;
            Spinner lSpinner = MakeSpinnerForAsyncLogin ();
            lSpinner.Start ();

            if (bFacebookLogin) {
                SocialLibResponse lResponse = await SNSManager.GetInstance().LogoutOfSNS (SNS.Facebook);
                
                mView.GLConnect.Facebook.LogInBtn.Disabled = false;
                lSpinner.Stop ();

                if (lResponse.Success) {
                    SetFacebookLogin (false);
                }
            } else {

                SNSManager.GetInstance().StartLoginToSNSFlow(SNS.Facebook, lSpinner).RunAsyncWithCallback(res => {
                    mView.GLConnect.Facebook.LogInBtn.Disabled = false;
                    if(res.LogInSuccessful) {
                        SetFacebookLogin (true);
                    }
                });
            }

        }

        /// <summary>
        /// Same flow as the Facebook handler, against the GameAPI network, updating the Google Play
        /// panel.
        /// </summary>
        private async void OnGooglePlayLoginBtnClicked(object sender, EventArgs e)
        {
            if (PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted()) {
                LogUtils.Error("Player age is restricted, we shouldn't allow SNS login!!!");
                return;
            }

            mView.GLConnect.GooglePlay.LogInBtn.Disabled = true;
            Spinner lSpinner = MakeSpinnerForAsyncLogin ();
            lSpinner.Start ();
            
            if (bGooglePlayLogin) {
                SocialLibResponse lResponse = await SNSManager.GetInstance().LogoutOfSNS (SNS.GameAPI);

                mView.GLConnect.GooglePlay.LogInBtn.Disabled = false;
                lSpinner.Stop ();

                if (lResponse.Success) {
                    SetGooglePlayLogin (false);
                }
            } else {

                SNSManager.GetInstance().StartLoginToSNSFlow(SNS.GameAPI, lSpinner).RunAsyncWithCallback(res => {
                    mView.GLConnect.GooglePlay.LogInBtn.Disabled = false;
                    if(res.LogInSuccessful) {
                        SetGooglePlayLogin (true);
                    }
                });
            }

        }

        /// <summary>
        /// IsMute is set before the sliders change. Disabling a slider reports 0, and the volume
        /// handlers skip writes while muted, so the stored volumes survive. Enabling a slider
        /// reports the saved value, which restores them.
        /// </summary>
        private void OnSoundMasterToggleClicked (SwfCheckBox sender, bool state)
        {
            GameSoundManager.Instance.IsMute = ! state;
            GameSoundManager.Instance.PlaySound ("play_menu_select");

            if (state) {
                mMusicBarController.SetBarEnabled (true);
                mSFXBarController.SetBarEnabled (true);
            } else {
                mMusicBarController.SetBarEnabled (false);
                mSFXBarController.SetBarEnabled (false);
            }
        }

        private void OnNotificationsToggleClicked (SwfCheckBox sender, bool state)
        {
            GameSoundManager.Instance.PlaySound ("play_menu_select");

            // Each toggle change is written to the profile and sent to the server immediately.
            SettingsProfileData lSettingsProfileData = PlayerProfile.Instance.SettingsProfileData;
            lSettingsProfileData.NotificationsSetting = state;
            lSettingsProfileData.SendToServer ();
        }

        private void OnDownloadOverDataToggleClicked (SwfCheckBox sender, bool state)
        {
            GameSoundManager.Instance.PlaySound ("play_menu_select");

            SettingsProfileData lSettingsProfileData = PlayerProfile.Instance.SettingsProfileData;
            lSettingsProfileData.DownloadOverData = state;
            lSettingsProfileData.SendToServer ();
        }

        /// <summary>
        /// The tapped button is selected first. Low and High are refused with a warning popup when
        /// the GPU has no better-performance or better-quality level. Otherwise the mapped quality
        /// is stored and confirmation is asked before anything is applied.
        /// </summary>
        private void OnGraphicsRadioChanged (SwfRadio sender, string previous, string current)
        {
            GameSoundManager.Instance.PlaySound ("play_menu_select");

            GraphicsOn (sender.GetButtonByName<GraphicsSettingsRadio>(current));
            switch (current)
            {
                case "Low":
                    if (!global::OizysManager.GetSystem<GameOptionsSystem>().HasBetterPerformance("GPU"))
                    {
                        // Returns before mQualitySelected changes; closing the warning reselects
                        // the current quality.
                        ShowWarningPopupChangeQuality();
                        return;
                    }
                    mQualitySelected = GraphicSliderSettings.VisualQuality.BetterPerformance;
                    break;
                case "Medium":
                    mQualitySelected = GraphicSliderSettings.VisualQuality.Optimal;
                    break;
                case "High":
                    if (!global::OizysManager.GetSystem<GameOptionsSystem>().HasBetterQuality("GPU"))
                    {
                        ShowWarningPopupChangeQuality();
                        return;
                    }
                    mQualitySelected = GraphicSliderSettings.VisualQuality.BetterVisual;
                    break;
                default:break;
            }
            ShowConfirmationPopupChangeQuality();
        }

        public void SetupGraphicsSetting ()
        {
            var lQualityIndex = mGraphicSliderSettings.GetCurrentGOQualityIndex();

            // The quality plus one (BetterPerformance is -1) indexes kGraphicsSettings. The button
            // names there must match the cases in OnGraphicsRadioChanged. Passing false here
            // appears to suppress the change event.
            mView.Settings.GraphicsRadio.SetSelectedButton (kGraphicsSettings[(int) lQualityIndex + 1], false);

            // Removing before adding keeps exactly one subscription, because ResetChangedQuality
            // calls this method again after each cancelled change.
            mView.Settings.GraphicsRadio.OnSelectedButtonChanged -= OnGraphicsRadioChanged;
            mView.Settings.GraphicsRadio.OnSelectedButtonChanged += OnGraphicsRadioChanged;
        }

        private void ShowConfirmationPopupChangeQuality()
        {
            GameSoundManager.Instance.PlaySound ("play_menu_confirm");

            ConfirmationPopupController lConfirmationPopupController = new ConfirmationPopupController();
            lConfirmationPopupController.SetTitle(Localization.ENTRY.GFX_RESTART_TITLE);

            lConfirmationPopupController.SetDescription(Localization.ENTRY.GFX_CONFIRMATION);
            // Cancel reselects the current quality on the radio; OK applies mQualitySelected
            // through GraphicSliderSettings.
            lConfirmationPopupController.SetCancelButton(Localization.ENTRY.BUTTON_CANCEL, ResetChangedQuality);
            lConfirmationPopupController.SetConfirmButton(Localization.ENTRY.BUTTON_OK, ApplyChangedQuality);

            lConfirmationPopupController.PushOnTop();
        }

        private void ShowWarningPopupChangeQuality()
        {
            LockedPopupController lockedPopupController = new LockedPopupController();
            lockedPopupController.IsOverlayCloseable = false;
            lockedPopupController.PushOnTop();
            lockedPopupController.SetTitle(Localization.ENTRY.GFX_NOTSUPPORT_TITLE);
            // If both checks fail, the lowest-level message is shown, because the performance
            // check comes first.
            if (!global::OizysManager.GetSystem<GameOptionsSystem>().HasBetterPerformance("GPU"))
            {
                //current level is lowest one
                lockedPopupController.SetDescription(Localization.ENTRY.GFX_LOWEST);
            }else if (!global::OizysManager.GetSystem<GameOptionsSystem>().HasBetterQuality("GPU"))
            {
                //current level is highest one
                lockedPopupController.SetDescription(Localization.ENTRY.GFX_HIGHEST);
            }

            lockedPopupController.SetButtonText(Localization.ENTRY.BUTTON_OK);
            // Closing the popup restores the radio to the quality actually in use.
            lockedPopupController.OnClose += ResetChangedQuality;
        }

        private void ApplyChangedQuality()
        {
            mGraphicSliderSettings.ApplyVisualQuality(mQualitySelected);
        }

        /// <summary>
        /// Selects the radio button by name; a null button is ignored.
        /// </summary>
        private void GraphicsOn(GraphicsSettingsRadio chk, bool forceRefresh = false)
        {
            if (chk == null)
                return;

            mView.Settings.GraphicsRadio.SelectedButton = chk.Name;
        }

        private void ResetChangedQuality()
        {
            var lSetting = GameStateManager.Instance.GetState<GSSettings>();

            SetupGraphicsSetting();
        }

        private void OnSFXBarUpdate (float percent)
        {
            // Slider values arrive on a 0–100 scale and are written only while sound is not muted,
            // so a disabled slider reporting 0 does not zero the volume.
            if (! GameSoundManager.Instance.IsMute)
                GameSoundManager.Instance.SFXVolume = percent;
        }

        private void TriggerDragSFX()
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");
        }

        private void OnMusicBarUpdate (float percent)
        {
            if (! GameSoundManager.Instance.IsMute)
                GameSoundManager.Instance.MusicVolume = percent;
        }

        /// <summary>
        /// Centres the spinner horizontally on the background and places it at the bottom edge of
        /// the Facebook panel, then shifts it by (15, -30). For example, a background at X 100 that
        /// is 800 wide and a panel ending at Y 400 give (515, 370).
        /// </summary>
        public Spinner MakeSpinnerForAsyncLogin ()
        {
            Vector2 lOffset = new Vector2 (15.0f, -30.0f);

            Vector2 lPos = new Vector2 ()
            {
                X = mView.BG.AbsoluteBounds.X + mView.BG.Width / 2,
                Y = mView.GLConnect.Facebook.AbsoluteBounds.Y + mView.GLConnect.Facebook.Height
            };
            Spinner lSpinner = new Spinner ("Menus/images/loadscreens/rocket_spinner.png", lPos + lOffset, 0.5f);
            return lSpinner;
        }

        /// <summary>
        /// Drives one volume slider: touch positions become a 0–100 value that moves the fill and
        /// the handles. The value is remembered for re-enabling, and each update is reported
        /// through OnUpdatePercent.
        /// </summary>
        private class SoundBarController
        {
            private SoundBarButton mBarButton;
            /// <summary>
            /// Last value set by the user or the constructor. SetBarEnabled redraws from it without
            /// overwriting it, so disabling and re-enabling returns to the same level.
            /// </summary>
            private float mSavedValue;

            public SoundBarController (SoundBarButton bar, float initValue, bool isEnabled)
            {
                LogUtils.Assert (bar != null, "Sound bar movieclip cannot be null.");
                mBarButton = bar;
                
                SetupBar ();
                UpdateBar (initValue);
                SetBarEnabled (isEnabled);
            }

            private void SetupBar ()
            {
                // The handles ignore input so that touches reach the bar itself, which converts
                // them to a value.
                mBarButton.HandleOff.MouseChildren = mBarButton.HandleOff.MouseEnabled = false;
                mBarButton.HandleOn.MouseChildren = mBarButton.HandleOn.MouseEnabled = false;

                // Lifting the finger always fires the drag sound event, besides the timed firing
                // inside UpdateBar.
                mBarButton.TouchEnd += (object sender, TouchEventArgs e) => { OnTriggerDragSFX?.Invoke(); };
                mBarButton.TouchBegin += OnBarTouch;
                mBarButton.TouchMove += OnBarTouch;
            }

            /// <summary>
            /// Throttles the drag sound event. It starts on the first UpdateBar call and restarts
            /// each time the event fires.
            /// </summary>
            public Stopwatch Timer = new Stopwatch();
            public event Action<float> OnUpdatePercent;
            public event Action OnTriggerDragSFX;
            private void OnBarTouch (object sender, TouchEventArgs e)
            {
                SoundBarButton lBarBtn = e.CurrentTarget as SoundBarButton;
                
                // The touch x is divided by the bar width and clamped to 0..1. For example, x 150
                // on a 200-wide bar gives 0.75, which is passed on as 75.
                float lPercent = GameMath.Clamp01 (e.LocalPos.X / lBarBtn.bounds.Width);

                UpdateBar (lPercent * 100);
            }

            public void UpdateBar (float value, bool saveValue = true)
            {
                // Half the handle width as a percentage of the bar. A 24-wide handle on a 200-wide
                // bar gives 6, so values below 6 snap to 0 and values above 94 snap to 100.
                float lBoundOffset = mBarButton.HandleOff.Width / 2 / mBarButton.bounds.Width * 100;

                if (value < lBoundOffset)
                    value = 0;
                else if (value > 100 - lBoundOffset)
                    value = 100;

                float lPercent = value / 100.0f;

                mBarButton.fill.ScaleX = lPercent;
                mBarButton.fillbar.Alpha = lPercent > 0 ? 1 : 0;

                // The handles may overhang each end of the bar by 12 units. With bounds X 0 and
                // width 200 and a 24-wide handle, the handle x is kept between -12 and 188, and
                // 50% places it at 100 - 12 = 88.
                float lBoundHalfOffset = 12;

                float lRightX = mBarButton.bounds.X + mBarButton.bounds.Width;
                float lLeftX = mBarButton.bounds.X - lBoundHalfOffset;
                
                float lRightStopX = lRightX - mBarButton.HandleOff.Width + lBoundHalfOffset;
                float lButtonX = (lRightX) * lPercent - mBarButton.HandleOff.Width / 2;

                mBarButton.HandleOff.X = GameMath.Clamp(lButtonX, lLeftX, lRightStopX);
                mBarButton.HandleOn.X = GameMath.Clamp(lButtonX, lLeftX, lRightStopX);

                // Writes from SetBarEnabled pass false, so a disabled bar drawn at 0 does not lose
                // the user's value.
                if (saveValue)
                    mSavedValue = value;

                if (!Timer.IsRunning)
                    Timer.Start();

                // While the value keeps changing, the drag sound event fires at most about once
                // every 500 ms.
                if (Timer.ElapsedMilliseconds >= 500)
                    {
                        Timer.Restart();
                        OnTriggerDragSFX?.Invoke();
                    }

                // The reported value is on the 0–100 scale, after snapping.
                OnUpdatePercent?.Invoke(value);
            }

            public void SetBarEnabled (bool isEnabled)
            {
                // A disabled bar is half transparent, ignores input and is drawn at 0. Enabling it
                // redraws and reports the saved value.
                mBarButton.Alpha = isEnabled ? 1 : 0.5f;
                mBarButton.MouseEnabled = mBarButton.MouseChildren = isEnabled;

                if (isEnabled) {
                    UpdateBar (mSavedValue, false);
                } else {
                    UpdateBar (0, false);
                }
            }
            
        }
    }
}
