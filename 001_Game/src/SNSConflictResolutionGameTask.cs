/*
 * Base for the game tasks that settle an account linking conflict by asking the player and then
 * calling the server. It keeps the credential and secret from the failed link attempt, allows at
 * most one confirmation popup and one account link popup at a time, and sends a Relink or
 * RelinkAll resolution. While a request is pending a blocking popup covers the UI. After a
 * successful switch the connection is shut down, the game restarts from the intro scene, and that
 * restart pops the blocker; otherwise the blocker is popped right away. Subclasses drive the
 * choice in OnRun and call Finish.
 */
using System.Linq;
using System.Threading.Tasks;
using lannelia;
using Common;
using Game.Components.UI;
using Game.Components.UI.Popups;
using Ixtarex.Engine;
using LocalizationExtensions = Ixtarex.Engine.LocalizationExtensions;
using SNS = lannelia.SocialSystem.SNS;

namespace Game
{
    public abstract class SNSConflictResolutionGameTask : GameTask
    {
        /// <summary>
        /// Both values are kept as received at construction and are sent with every resolution
        /// request.
        /// </summary>
        private readonly string mCredential;
        private readonly string mSecret;

        /// <summary>
        /// Non-null while the matching popup is open; this is what stops a second popup of the same
        /// kind from opening.
        /// </summary>
        private ConfirmationPopupController mConfirmationPopup = null;
        private AccountLinkPopupController mAccountLinkPopup = null;

        public SNSConflictDetails ConflictDetails { get; private set; }
        /// <summary>
        /// Parsed from the credential prefix before the first colon; null when the prefix is not a
        /// known type.
        /// </summary>
        public SNS? CredentialType => SNSStringConverter.FromString(mCredential.Split(':').First());

        // Blocks UI while waiting for response, in case client starts to do something
        private readonly EmptyPopupController mEmptyPopupController = new EmptyPopupController();
        
        protected World World => GameApplication.Instance.World;
        private TorNetServerManager TorNetServerManager => TorNetServerManager.Instance;
        /// <summary>
        /// The anonymous credential's password, read on each request and sent alongside the linked
        /// credential and secret.
        /// </summary>
        private string MySecret => OizysManager.GetSystem<GaiaSystem>().GetCredentialDetail(GaiaSystem.Credentials.ANONYMOUS, GaiaSystem.CredentialDetail.PASSWORD);

        public SNSConflictResolutionGameTask(SNSConflictDetails conflictDetails, string credential, string secret)
        {
            ConflictDetails = conflictDetails;
            mCredential = credential;
            mSecret = secret;
        }

        /// <summary>
        /// Sends a Relink resolution. On success the blocker stays up because Reconnect pops it
        /// after rebuilding game state; on failure it is popped at once and the error is logged.
        /// The response is returned either way.
        /// </summary>
        protected async Task<ResolveSNSLinkingConflictResponse> Relink()
        {
            mEmptyPopupController.PushOnTop();
            var resp = await TorNetServerManager.ResolveSNSLinkingConflict(mCredential, mSecret, MySecret,
                SNSConflictResolution.Relink);
            if (resp.IsSuccess)
                Reconnect();    // After late-login, we need to reconnect and not pop mEmptyPopupController since new state will be pushed
            else
                mEmptyPopupController.QueuePop();

            LogError(resp);
            return resp;
        }

        protected async Task<ResolveSNSLinkingConflictResponse> RelinkAll(SNSRelinkAllTarget relinkTarget)
        {
            mEmptyPopupController.PushOnTop();
            var resp = await TorNetServerManager.ResolveSNSLinkingConflict(mCredential, mSecret, MySecret,
                SNSConflictResolution.RelinkAll, relinkTarget);

            // Only a successful relink to their profile restarts the game; relinking to Me, or any
            // failure, keeps the current session and just removes the blocker.
            if (resp.IsSuccess && relinkTarget == SNSRelinkAllTarget.Them)
                Reconnect(); // After late-login, we need to reconnect and not pop mEmptyPopupController since new state will be pushed
            else
                mEmptyPopupController.QueuePop();
            LogError(resp);
            return resp;
        }

        protected void RelinkAndFinish()
        {
            // Finish runs once the request completes, whether it succeeded or not.
            Relink().RunAsyncWithCallback(Finish);
        }

        protected void RelinkAllAndFinish(SNSRelinkAllTarget relinkTarget)
        {
            RelinkAll(relinkTarget).RunAsyncWithCallback(Finish);
        }
        
        protected bool OpenConfirmationPopup(ConfirmationPopupData popupData, System.Action onConfirm, System.Action onCancel)
        {
            // Refuses and returns false if a confirmation popup is already open, which tells
            // callers that their callbacks will not fire.
            if (mConfirmationPopup != null)
                return false;
            
            mConfirmationPopup = new ConfirmationPopupController();
            mConfirmationPopup.PushOnTop();
            mConfirmationPopup.SetTitle(popupData.Title);
            mConfirmationPopup.SetDescription(popupData.Description);
            mConfirmationPopup.SetConfirmButton(popupData.ConfirmButton, () =>
            {
                LogUtils.Assert(mConfirmationPopup != null, "At this point popup is not supposed to be null");
                // The field is cleared before the callback runs, so the callback itself may open
                // another confirmation popup.
                mConfirmationPopup = null;
                onConfirm.Invoke();
            });
            mConfirmationPopup.SetCancelButton(popupData.CancelButton, () =>
            {
                LogUtils.Assert(mConfirmationPopup != null, "At this point popup is not supposed to be null");
                mConfirmationPopup = null;
                onCancel.Invoke();
            });
            return true;
        }

        protected bool OpenAccountLinkPopup(AccountLinkPopupData popupData, System.Action onLeftButtonClicked, System.Action onRightButtonClicked, System.Action onBottomButtonClicked = null)
        {
            // Pops the popup only if it is topmost, then clears the field; the assert and null
            // check cover the case where it was already cleared.
            void PopAccountLinkPopup()
            {
                LogUtils.Assert(mAccountLinkPopup != null, "At this point popup is not supposed to be null");
                if (mAccountLinkPopup != null)
                {
                    mAccountLinkPopup.PopIfTopmost(showNext: true);
                    mAccountLinkPopup = null;
                }
            }
            
            if (mAccountLinkPopup != null)
                return false;

            mAccountLinkPopup = new AccountLinkPopupController(popupData, ConflictDetails.MyData, ConflictDetails.TheirData);
            mAccountLinkPopup.PushOnTop();
            mAccountLinkPopup.OnProfileSelected += conflictData =>
            {
                PopAccountLinkPopup();
                // Selections are matched by reference against the two profiles from the conflict
                // details, so MyData maps to the left action and TheirData to the right; any other
                // object only closes the popup.
                if (ConflictDetails.MyData == conflictData)
                {
                    onLeftButtonClicked.Invoke();
                }
                else if (ConflictDetails.TheirData == conflictData)
                {
                    onRightButtonClicked.Invoke();
                }
            };

            // The relink button is shown only when a bottom action is supplied.
            if (onBottomButtonClicked != null)
            {
                mAccountLinkPopup.ShowRelinkButton();
                mAccountLinkPopup.OnRelinkAccountsTapped += () =>
                {
                    PopAccountLinkPopup();
                    onBottomButtonClicked.Invoke();
                };
            }

            return true;
        }

        private void Reconnect()
        {
            // Shuts the server connection down first; the resets and the switch to the intro scene
            // run in its completion callback.
            TorNetServerManager.Instance.ShutDown().RunAsyncWithCallback(() =>
            {
                // Between these calls server can call CommandNewDeviceAction and start newer the Intro scene, so we just process
                // game states
                TutorialManager.Instance.Reset();
                PlayerProfile.Instance.Reset();
                UIPopupManager.Instance?.PopAll(); 
                GameStateManager.Instance.ClearStates();
                GameStateManager.Instance.SetCurrentState(new GSIntroScene());
                mEmptyPopupController.QueuePop();
            });
        }

        private void LogError(ResolveSNSLinkingConflictResponse response)
        {
            if (!response.IsSuccess)
                LogUtils.Error("Relinking profile has failed!");
        }

        public class ConfirmationPopupData
        {
            public string Title { set; get; }
            public string Description { set; get; }
            public string ConfirmButton { set; get; } = Localization.ENTRY.BUTTON_CONFIRM;
            public string CancelButton { set; get; } = Localization.ENTRY.BUTTON_CANCEL;
        }

        public class AccountLinkPopupData
        {
            public string Title { set; get; } = Localization.ENTRY.ACCOUNT_CONFLICT_POPUP_TITLE;
            public string Description { set; get; } = Localization.ENTRY.ACCOUNT_CONFLICT_SWITCH_DESCRIPTION;
            public string LeftButton { set; get; } = Localization.ENTRY.ACCOUNT_CONFLICT_STAY;
            public string RightButton { set; get; } = Localization.ENTRY.ACCOUNT_CONFLICT_SWITCH;
            public string BottomButton { set; get; } = Localization.ENTRY.ACCOUNT_CONFLICT_RELINK_BUTTON;
        }
    }
}
