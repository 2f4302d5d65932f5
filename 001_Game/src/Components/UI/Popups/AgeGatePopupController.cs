/*
 * Asks the player for their age before continuing and offers buttons that open the privacy policy,
 * terms of use and end user license agreement. OnSetupView sets the texts and configures the age
 * field as a digits-only input, then wires up the accept and link buttons. Accepting with a
 * positive age raises OnAcceptTapped; otherwise an error sound plays and a validation message
 * appears.
 */
using static Ixtarex.Engine.UI.Flash.Text.NativeTextfield;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using lannelia;
using SwfInterface;
using SwfInterface.AgeGatePopup;
using System;
using UserInterface;

namespace Game.Components.UI.Popups
{
    [AssociatedView(typeof(SwfAgeGatePopupView))]
    public class AgeGatePopupController : PopupController
    {
        /// <summary>
        /// Fetched when the controller is created. It may be null, so the link callbacks call it
        /// through a null check.
        /// </summary>
        private IGBSystem mBrowser = OizysManager.GetSystem<IGBSystem>();
        public event EventHandler OnAcceptTapped;

        /// <summary>
        /// An empty field reads as 0. Input is limited to two digits, so a non-empty value falls
        /// between 0 and 99, and "00" reads as 0, which OnAccept rejects.
        /// </summary>
        public int CurrentAge
        {
            get
            {
                return mView?.AgeTF.Text != "" ? Convert.ToInt32(mView.AgeTF.Text) : 0;
            }
        }

        public string Gender { get; private set; }

        private SwfAgeGatePopupView mView;

        #region Internals

        protected override void OnSetupView(UserInterface.IUIView view)
        {
            mView = view as SwfAgeGatePopupView;
            mView.OverlayCloseable = false;

            mView.VAnchor = VerticalAnchor.CENTER;
            mView.HAnchor = HorizontalAnchor.CENTER;

            SetupText();
            SetupButtons();
        }

        private void SetupText()
        {
            mView.TitleTF.SetText(Game.Localization.ENTRY.AGE_GATE_TITLE);
            mView.AgeTitleTF.SetText(Game.Localization.ENTRY.TITLE_AGE_GATE_AGE);
            mView.ValidAgeTF.SetText(Game.Localization.ENTRY.ENTER_VALID_AGE);
            mView.InfoTF.SetText(Game.Localization.ENTRY.AGE_GATE_INFO);

            // Gender is always reported as Other, since this popup has no control for choosing it.
            Gender = Genders.Other.ToString();

            // The field is turned into a single-line, unlocalized numeric input so that only the
            // typed digits are shown and parsed.
            mView.AgeTF.TextfieldType = TextfieldType.InputText;
            mView.AgeTF.MaxChars = 2;
            mView.AgeTF.KeyboardType = SoftKeyboardType.NUMBERS_PUNCTUATION;
            RestrictCharacterSet(mView.AgeTF, "0-9");
            mView.AgeTF.Multiline = false;
            mView.AgeTF.IsLocalized = false;

            mView.AgeTF.FocusIn += AgeTF_FocusIn;
            mView.AgeTF.FocusOut += AgeTF_FocusOut;

            mView.ValidAgeTF.Visible = false;
        }

        private void AgeTF_FocusOut(object sender, Ixtarex.Engine.UI.Flash.Display.FocusEventArgs e)
        {
            // The underscore acts as a placeholder and comes back only when the field is left
            // empty.
            mView.Underscore.Visible = mView.AgeTF.RawTextField.Length == 0;
        }

        private void AgeTF_FocusIn(object sender, Ixtarex.Engine.UI.Flash.Display.FocusEventArgs e)
        {
            mView.Underscore.Visible = false;
        }

        private void SetupButtons()
        {
            mView.Btn.TF.SetText(Game.Localization.ENTRY.BUTTON_ACCEPT);
            mView.Btn.ButtonTap += OnAccept;

            SetupExternalButton(mView.PrivacyBtn, Game.Localization.ENTRY.PRIVACY_POLICY,
                                () => { mBrowser?.ShowPrivacyPolicy(); });
            SetupExternalButton(mView.TermsBtn, Game.Localization.ENTRY.TERMS_OF_USE, () => { mBrowser?.ShowTermsOfUse(); });
            SetupExternalButton(mView.EndUserBtn, Game.Localization.ENTRY.END_USER_LICENSE_AGREEMENT, () => { mBrowser?.ShowEULA(); });
        }

        /// <summary>
        /// Sets the label on a link button if it has a TF child, and makes each tap play the select
        /// sound before running the given action.
        /// </summary>
        private void SetupExternalButton(SwfButtonSimple target, string label, Action trigger)
        {
            //find the content
            SwfTextfield content = target.GetChildByName<SwfTextfield>("TF");

            //update the data
            if (content != null)
            {
                content.SetText(label);
                content.VAlign = TextFormatVAlign.MIDDLE;
            }

            target.ButtonTap += (object sender, EventArgs e) => Target_ButtonTap(trigger);
        }

        private void Target_ButtonTap(Action trigger)
        {
            GameSoundManager.Instance.PlaySound("play_menu_select");

            // A null action still plays the select sound but does nothing else.
            if (trigger == null)
                return;

            trigger();
        }

        private void RestrictCharacterSet(SwfTextfield target, string range)
        {
            if (target == null)
            {
                return;
            }

            target.Restrict = range;
        }

        /// <summary>
        /// Does not close the popup itself; on success it only plays the confirm sound and notifies
        /// listeners.
        /// </summary>
        private void OnAccept(object sender, EventArgs e)
        {
            if (CurrentAge > 0)
            {
                GameSoundManager.Instance.PlayUISound("play_menu_confirm");
                OnAcceptTapped?.Invoke(this, e);
            }
            else
            {
                GameSoundManager.Instance.PlaySound("play_menu_error");
                // The validation message stays visible after it first appears, because nothing
                // here hides it again.
                mView.ValidAgeTF.Visible = true;
            }
        }

        #endregion
    }
}
