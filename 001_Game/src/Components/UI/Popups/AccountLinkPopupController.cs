/*
 * Shows two conflicting account profiles side by side so the player can pick one, and can also
 * offer a relink button. The constructor stores the popup data and both profiles. Once the
 * framework hands over the view, OnSetupView fills the static texts, SetupProfiles wires the
 * profile buttons, and Refresh redraws the title, info and both profile panels. Later changes to
 * TitleText, InfoText, ProfileA or ProfileB redraw through Refresh, which does nothing until a
 * view exists. Taps become OnProfileSelected with the chosen profile, or OnRelinkAccountsTapped
 * for the bottom button.
 */
using Common;
using lannelia;
using static lannelia.SocialSystem;
using SwfInterface;
using SwfInterface.AccountLink;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;

namespace Game.Components.UI.Popups
{
    [AssociatedView(typeof(SwfAccountLinkPopupView))]
    public class AccountLinkPopupController : PopupController
    {
        public event Action<SNSConflictProfileData> OnProfileSelected;
        public event Action OnRelinkAccountsTapped;

        /// <summary>
        /// Redraws only when the text actually changes, so assigning the same string again does
        /// nothing.
        /// </summary>
        public string TitleText
        {
            get { return mTitleText; }
            set
            {
                if (mTitleText != value)
                {
                    mTitleText = value;
                    Refresh();
                }
            }
        }

        string mTitleText = string.Empty;

        public string InfoText
        {
            get { return mInfoText; }
            set
            {
                if (mInfoText != value)
                {
                    mInfoText = value;
                    Refresh();
                }
            }
        }

        string mInfoText = string.Empty;

        /// <summary>
        /// Unlike the text properties, assigning a profile always redraws, even when the same
        /// object is assigned again.
        /// </summary>
        public SNSConflictProfileData ProfileA
        {
            get { return mProfileA; }
            set
            {
                mProfileA = value;
                Refresh();
            }
        }

        public SNSConflictProfileData ProfileB
        {
            get { return mProfileB; }
            set
            {
                mProfileB = value;
                Refresh();
            }
        }

        SwfAccountLinkPopupView mView;
        SNSConflictProfileData mProfileA;
        SNSConflictProfileData mProfileB;

        /// <summary>
        /// Holds the title, description and button labels that OnSetupView and SetupProfiles apply.
        /// </summary>
        SNSConflictResolutionGameTask.AccountLinkPopupData mPopupData;

        #region Publics
        /// <summary>
        /// Refresh returns at once here because mView is only assigned in OnSetupView, so the
        /// stored profiles are drawn when the view is set up.
        /// </summary>
        public AccountLinkPopupController(SNSConflictResolutionGameTask.AccountLinkPopupData popupData, SNSConflictProfileData profileAData, SNSConflictProfileData profileBData)
        {
            mProfileA = profileAData;
            mProfileB = profileBData;
            mPopupData = popupData;
            Refresh();
        }
        #endregion



        protected override void OnSetupView(UserInterface.IUIView view)
        {
            // The view is kept for later redraws, and Refresh and ShowRelinkButton both depend on
            // it being set here.
            mView = view as SwfAccountLinkPopupView;
            mView.OverlayCloseable = false;

            mView.VAnchor = Ixtarex.Engine.UI.Layout.VerticalAnchor.CENTER;
            mView.HAnchor = Ixtarex.Engine.UI.Layout.HorizontalAnchor.CENTER;
            mView.TitleTF.SetText(mPopupData.Title);
            mView.InfoTF.SetText(mPopupData.Description);

            mView.RelinkBtn.TF.SetText(mPopupData.BottomButton);
            mView.RelinkBtn.TF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.MIDDLE;
            // The relink button starts hidden and is only revealed by ShowRelinkButton.
            mView.RelinkBtn.Visible = false;
            mView.RelinkBtn.ButtonTap += OnBottomButtonTap;
            SetupProfiles();
            // Refresh runs last, so the title and info fields end up showing TitleText and
            // InfoText, which replace the popup-data text set a few lines above.
            Refresh();
        }

        /// <summary>
        /// Labels profile A as the current one and hides the current marker on profile B. Both
        /// buttons get the LeftButton label but report taps through separate handlers, so the
        /// tapped profile is known.
        /// </summary>
        protected virtual void SetupProfiles()
        {
            mView.ProfileA.NameTF.SetText(mProfileA.FormattedName);
            mView.ProfileB.NameTF.SetText(mProfileB.FormattedName);

            mView.ProfileA.CurrentProfileTF.SetText("Current");
            mView.ProfileB.currentBacker.Visible = false;

            mView.ProfileA.Btn.TF.SetText(mPopupData.LeftButton);
            mView.ProfileB.Btn.TF.SetText(mPopupData.LeftButton);

            mView.ProfileA.Btn.ButtonTap += OnProfileAButtonTap;
            mView.ProfileB.Btn.ButtonTap += OnProfileBButtonTap;
        }

        protected virtual void Refresh()
        {
            if (mView == null)
            {
                return;
            }

            mView.TitleTF.SetText(TitleText);
            // vertically center title
            mView.TitleTF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.MIDDLE;
            mView.InfoTF.SetText(InfoText);

            SetProfile(mView.ProfileA, ProfileA);
            SetProfile(mView.ProfileB, ProfileB);
        }

        /// <summary>
        /// Fills one profile panel by looking up its child clips by instance name, writing the
        /// profile's name, level, awesomeness and currency values into them, then rebuilding its
        /// social account icons.
        /// </summary>
        protected void SetProfile(Ixtarex.Engine.UI.Flash.Display.MovieClip target, SNSConflictProfileData data)
        {
            //get the name of the instances in code
            var nameTF = target.GetChildByName<SwfTextfield>("NameTF");
            var levelTF = target.GetChildByName<SwfTextfield>("LevelTF");
            var awesomenessTF = target.GetChildByName<SwfTextfield>("AwesomenessTF");
            var scTF = target.GetChildByName<SwfTextfield>("SoftCurrencyTF");
            var hcTF = target.GetChildByName<SwfTextfield>("HardCurrencyTF");
            var scIcon = target.GetChildByName<SwfMovieClip>("SCPlaceholder");
            var hcIcon = target.GetChildByName<SwfMovieClip>("HCPlaceholder");

            var targetBtn = target.GetChildByName<SwfButtonSimple>("Btn");
            SwfTextfield label = targetBtn?.GetChildByName<SwfTextfield>("TF");
            label.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.MIDDLE;


            //setting the data
            nameTF.SetText(data.FormattedName);

            // Level and awesomeness are written as font markup so the label and the number can use
            // different sizes and colours within one field.
            levelTF.SetText("<font face='Montserrat-Regular' size='22' color=\"#C8C8E1\" >" + data.Level.ToString());
            var awesomeness = "Awesomeness: ";
            awesomenessTF.SetText("<font face='Montserrat-Regular' size='22' color=\"#C8C8E1\" >" + awesomeness + "</font> " + "<font size='28' color=\"#F0C350\">" + data.AwesomenessCount.ToString() + "</font>");

            scTF.SetText(data.SoftCurrencyCount);
            scTF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.MIDDLE;

            hcTF.SetText(data.HardCurrencyCount);
            hcTF.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.MIDDLE;

            //icons
            hcIcon.SwapImage("Menus/images/resources/currency/icon_hard_currency_stroke.png");
            scIcon.SwapImage("Menus/images/resources/currency/icon_soft_currency_stroke.png");


            SetSocialAccounts(target, data.SNSTypes);
        }

        /// <summary>
        /// Rebuilds the row of linked social network icons in a panel. Earlier icons are found by
        /// the ph_ name prefix and removed first, so each redraw replaces the row instead of
        /// stacking duplicates. An empty sequence leaves the panel with no icons.
        /// </summary>
        protected void SetSocialAccounts(Ixtarex.Engine.UI.Flash.Display.MovieClip target, IEnumerable<SNS> sns)
        {
            // Any child whose name contains ph_ is removed, not only the icons created below.
            target.Children.Where(c => c.Name.Contains("ph_")).ToList().ForEach(clip =>
            {
                clip.Parent.RemoveChild(clip);
            });

            //we don't have any linked accounts return
            if (sns.Count() == 0)
            {
                return;
            }

            List<SocialPlaceholder> clips = new List<SocialPlaceholder>();

            //get the link button
            var targetBtn = target.GetChildByName<SwfButtonSimple>("Btn");

            //create the icon for the account
            foreach (var item in sns)
            {
                SocialPlaceholder newClip = new SocialPlaceholder();
                // Naming each icon ph_ plus the network keeps it findable by the removal step
                // above.
                newClip.Name = "ph_" + item.ToString();

                //display the icon
                newClip.SwapImage(GetImageIcon(item));

                //store the current
                clips.Add(newClip);
            }

            if (clips.Count > 0)
            {
                // Icons are placed right to left from the panel's right edge, all spaced by the
                // first icon's width. For example, a 300-wide panel with 40-wide icons puts them
                // at x 260, 220 and 180, each at y -30.
                float xPos = target.Width - clips[0].Width;
                clips.ForEach(newClip =>
                {
                    target.AddChild(newClip);
                    newClip.X = xPos;
                    newClip.Y = -30;
                    xPos = xPos - clips[0].Width;
                });
            }
      
        }
        #region Events Handlers

        /// <summary>
        /// Forwards the current value of ProfileA, so a profile assigned after setup is the one
        /// reported.
        /// </summary>
        protected void OnProfileAButtonTap(object sender, EventArgs e)
        {
            OnProfileTapped(ProfileA);
        }

        protected void OnProfileBButtonTap(object sender, EventArgs e)
        {
            OnProfileTapped(ProfileB);
        }

        protected void OnProfileTapped(SNSConflictProfileData data)
        {
            OnProfileSelected?.Invoke(data);
        }

        protected void OnBottomButtonTap(object sender, EventArgs e)
        {
            OnRelinkTapped();
        }

        protected void OnRelinkTapped()
        {
           OnRelinkAccountsTapped?.Invoke();  
        }

        #endregion
        /// <summary>
        /// Reveals the relink button and enlarges the background to a height of 680 to fit it. It
        /// uses mView, so it must be called after the view is set up.
        /// </summary>
        public void ShowRelinkButton()
        {

            mView.RelinkBtn.Visible = true;
            mView.PopupBG.Height = 680;
        }

        /// <summary>
        /// Maps a network to its icon path. GameCenter gets its own image, and every other value,
        /// Facebook included, gets the Facebook image.
        /// </summary>
        private static string GetImageIcon(SNS sns)
        {
            switch (sns)
            {
                case SNS.Facebook:
                    return @"Menus/images/social/Facebook.png";

                case SNS.GameCenter:
                    return @"Menus/images/social/GameCenter.png";

                default:
                    return @"Menus/images/social/Facebook.png";


            }
        }
    }
}
