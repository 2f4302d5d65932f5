/*
 * Resolves a conflict where the other side has no profile data by asking the player to confirm;
 * confirming relinks the credential and then finishes, while cancelling finishes without a server
 * request.
 */
using lannelia;
using Ixtarex.Engine;
using LocalizationExtensions = Ixtarex.Engine.LocalizationExtensions;
using SNS = lannelia.SocialSystem.SNS;

namespace Game
{
    public class SwitchToNewSocialGameTask : SNSConflictResolutionGameTask
    {
        public SwitchToNewSocialGameTask(SNSConflictDetails conflictDetails, string credential, string secret) : base(conflictDetails, credential, secret)
        { }
        
        protected override void OnRun()
        {
            // Falls back to Facebook when the credential prefix is not recognised; the type's name
            // is used only in the description text.
            SNS snsType = CredentialType ?? SNS.Facebook;
            ConfirmationPopupData popupData = new ConfirmationPopupData
            {
                Title = Localization.ENTRY.ACCOUNT_CONFLICT_POPUP_TITLE,
                Description = World.GetLocalization().FormatString(Localization.ENTRY.ACCOUNT_CONFLICT_POPUP_DESCRIPTION, snsType.ToString()),
                ConfirmButton = Localization.ENTRY.ACCOUNT_CONFLICT_NEW_GAME
            };
            OpenConfirmationPopup(popupData, RelinkAndFinish, Finish);
        }
    }
}
