/*
 * Resolves an SNS account conflict by offering either a reversible switch or a relink. The first
 * popup's left button finishes the task, the right button leads to the switch confirmation, and
 * the bottom button opens a relink choice. In that choice, each side picks the SNSRelinkAllTarget
 * (Me or Them) to pass to a confirmation that runs RelinkAllAndFinish. Every cancel path ends the
 * task through Finish.
 */
namespace Game
{
    public class ReversibleSwitchOrRelinkGameTask : SNSConflictResolutionGameTask
    {
        public ReversibleSwitchOrRelinkGameTask(SNSConflictDetails conflictDetails, string credential, string secret)
            : base(conflictDetails, credential, secret)
        {
        }

        protected override void OnRun()
        {
            var popupData = new AccountLinkPopupData()
            {
                Title = Localization.ENTRY.ACCOUNT_CONFLICT_SWITCH_OR_RELINK_DESCRIPTION
            };
            OpenAccountLinkPopup(popupData, onLeftButtonClicked: Finish, onRightButtonClicked: OnSwitch, onBottomButtonClicked: OnRelink);
        }

        void OnSwitch()
        {
            var popupData = new ConfirmationPopupData()
            {
                Title = Localization.ENTRY.ACCOUNT_CONFLICT_CONFIRMATION_POPUP_TITLE,
                Description = Localization.ENTRY.ACCOUNT_CONFLICT_REV_SWITCH_POPUP_DESCRIPTION
            };
            OpenConfirmationPopup(popupData, onConfirm: RelinkAndFinish, onCancel: Finish);
        }

        void OnRelink()
        {
            // Both side buttons carry the same label text; only their callbacks differ.
            var popupData = new AccountLinkPopupData()
            {
                Title = Localization.ENTRY.ACCOUNT_CONFLICT_SWITCH_OR_RELINK_DESCRIPTION,
                LeftButton = Localization.ENTRY.ACCOUNT_CONFLICT_RELINK_BUTTON,
                RightButton = Localization.ENTRY.ACCOUNT_CONFLICT_RELINK_BUTTON

            };
            // This popup passes no bottom-button callback, so from here the only ways forward are
            // the Me or Them confirmation.
            OpenAccountLinkPopup(popupData, onLeftButtonClicked: () => OpenRelinkConfirmationPopup(SNSRelinkAllTarget.Me),
                                            onRightButtonClicked: () => OpenRelinkConfirmationPopup(SNSRelinkAllTarget.Them));
        }

        void OpenRelinkConfirmationPopup(SNSRelinkAllTarget relinkTarget)
        {
            var popupData = new ConfirmationPopupData()
            {
                Title = Localization.ENTRY.ACCOUNT_CONFLICT_CONFIRMATION_POPUP_TITLE,
                Description = Localization.ENTRY.ACCOUNT_CONFLICT_RELINK_ALL_POPUP_DESCRIPTION
            };
            // The lambda captures relinkTarget, so confirming relinks all toward the side chosen
            // in the previous popup.
            OpenConfirmationPopup(popupData, onConfirm: () => RelinkAllAndFinish(relinkTarget), onCancel: Finish);
        }
    }
}
