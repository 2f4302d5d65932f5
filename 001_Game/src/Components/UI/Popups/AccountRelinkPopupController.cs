/*
 * Drives the account relink popup, a variant of the account link popup that is bound to
 * SwfAccountRelinkPopupView. OnSetupView keeps the view, centres it and stops overlay taps from
 * closing it. It then wires the two profile panels and the relink button and fills the texts
 * through Refresh. Tapping the relink button raises OnRelinkClicked, and subscribers decide what
 * relinking does.
 */
using System;
using UserInterface;
using Ixtarex.Engine.UI.Layout;
using SwfInterface.AccountRelink;

namespace Game.Components.UI.Popups
{
    [AssociatedView(typeof(SwfAccountRelinkPopupView))]
    public class AccountRelinkPopupController : AccountLinkPopupController
    {
        public event Action OnRelinkClicked;

        private SwfAccountRelinkPopupView mView = null;

        public AccountRelinkPopupController(SNSConflictResolutionGameTask.AccountLinkPopupData popupData, SNSConflictProfileData profileAData, SNSConflictProfileData profileBData)
            : base(popupData, profileAData, profileBData)
        {
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as SwfAccountRelinkPopupView;
            // With OverlayCloseable false, the popup can't be dismissed by tapping outside it, so
            // the user must choose through its buttons.
            mView.OverlayCloseable = false;
            mView.VAnchor = VerticalAnchor.Center;
            mView.HAnchor = HorizontalAnchor.Center;

            SetupProfiles();
            SetupRelink();
            Refresh();
        }

        protected override void SetupProfiles()
        {
            mView.ProfileA.NameTF.SetText("Profile A");
            mView.ProfileB.NameTF.SetText("Profile B");

            // Only panel A is labelled as the current profile.
            mView.ProfileA.CurrentProfileTF.SetText("Current");

            mView.ProfileA.Btn.ButtonTap += OnProfileAButtonTap;
            mView.ProfileB.Btn.ButtonTap += OnProfileBButtonTap;
        }

        protected override void Refresh()
        {
            // Refresh can be called before OnSetupView has bound the view; in that case it does
            // nothing.
            if (mView == null)
                return;

            mView.TitleTF.SetText(TitleText);
            mView.InfoTF.SetText(InfoText);

            // Panel contents come from the ProfileA and ProfileB data held by the base controller.
            SetProfile(mView.ProfileA, ProfileA);
            SetProfile(mView.ProfileB, ProfileB);
        }

        private void SetupRelink()
        {
            mView.RelinkBtn.TF.SetText("Relink Accounts");

            mView.RelinkBtn.ButtonTap += OnAccountRelink;
        }

        private void OnAccountRelink(object sender, EventArgs e)
        {
            // With no subscribers, the tap does nothing.
            OnRelinkClicked?.Invoke();
        }
    }
}
