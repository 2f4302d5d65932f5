/*
 * Resolves an SNS account conflict with a reversible switch. The first popup's left button
 * finishes the task; the right button opens a confirmation, where confirming relinks and finishes
 * and cancelling only finishes.
 */
namespace Game
{
    public class ReversibleSwitchGameTask : SNSConflictResolutionGameTask
    {
        public ReversibleSwitchGameTask(SNSConflictDetails conflictDetails, string credential, string secret)
            :base(conflictDetails, credential, secret)
        {
        }

        protected override void OnRun()
        {
            OpenAccountLinkPopup(new AccountLinkPopupData(),
                onLeftButtonClicked: Finish,
                onRightButtonClicked: OnSwitch);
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
    }
}
