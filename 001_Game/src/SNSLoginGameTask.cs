/*
 * Runs one social network login flow as a game task and exposes its outcome as a task that
 * completes when the flow ends. It blocks the UI and shows an optional spinner while SNSManager
 * logs in and links the account. A linking conflict is handed to a resolution task chosen from the
 * conflict details, and once that task finishes the flow reports success with HadConflicts set.
 * The spinner stops whenever this task raises Finished.
 */
using System.Threading.Tasks;
using Common;
using Game.Components.UI.Popups;
using lannelia;
using SNS = lannelia.SocialSystem.SNS;

namespace Game
{
    public class SNSLoginGameTask : GameTask
    {
        private readonly SNSManager mSNSManager;
        private readonly SNS mSNSType;
        private readonly ISpinner mSpinner;

        /// <summary>
        /// Completed through FinishWithResult and awaited by the caller of
        /// SNSManager.StartLoginToSNSFlow.
        /// </summary>
        public Task<SNSLogInFlowResult> LoginTask => mTaskCompletionSource.Task;

        private readonly EmptyPopupController mUIBlocker = new EmptyPopupController();
        private readonly TaskCompletionSource<SNSLogInFlowResult> mTaskCompletionSource = new TaskCompletionSource<SNSLogInFlowResult>();
        private SNSConflictResolutionGameTask mConflictResolutionTask = null;

        public SNSLoginGameTask(SNSManager snsManager, SNS snsType, ISpinner spinner)
        {
            mSNSManager = snsManager;
            mSNSType = snsType;
            mSpinner = spinner;
            
            Finished += OnTaskFinished;
        }

        protected override void OnRun()
        {
            mSpinner?.Start();
            mUIBlocker.PushOnTop();     // Prevent user from pressing buttons while we resolve SNS logging
            mSNSManager.LoginToSNS(mSNSType).RunAsyncWithCallback(info =>
            {
                // The blocker is removed on every outcome before branching.
                mUIBlocker.QueuePop();
                if (info.LoginResult == SNSLoginResult.Success)
                {
                    FinishWithResult(new SNSLogInFlowResult{LogInSuccessful = true});
                }
                else if (info.LoginResult == SNSLoginResult.AccountLinkingConflict)
                {
                    LogUtils.Assert(info.ConflictDetails != null, "Account linking conflict occurred, but conflict details are null");
                    Resolveconflict(info.ConflictDetails, info.Credential, info.Secret);
                }
                else
                {
                    LogUtils.Error($"Could not log into sns '{mSNSType}', login result: {info.LoginResult}");
                    FinishWithResult(new SNSLogInFlowResult{LogInSuccessful = false});
                }
            });
        }

        private void Resolveconflict(SNSConflictDetails conflictDetails, string credential, string secret)
        {
            // Order matters: a missing other profile always means a plain switch, and CanRelinkAll
            // is checked before ReversibleSwitch, so a conflict with both flags gets the
            // switch-or-relink task; with neither flag the switch is permanent.
            if (conflictDetails.TheirData == null)
            {
                mConflictResolutionTask = new SwitchToNewSocialGameTask(conflictDetails, credential, secret);
            }
            else if (conflictDetails.CanRelinkAll)
            {
                mConflictResolutionTask = new ReversibleSwitchOrRelinkGameTask(conflictDetails, credential, secret);
            }
            else if (conflictDetails.ReversibleSwitch)
            {
                mConflictResolutionTask = new ReversibleSwitchGameTask(conflictDetails, credential, secret);
            }
            else
            {
                mConflictResolutionTask = new PermanentSwitchGameTask(conflictDetails, credential, secret);
            }

            mConflictResolutionTask.Finished += OnConflictResolved;
            mConflictResolutionTask.Run();
        }

        private void OnConflictResolved(object sender, GameTaskEventArgs e)
        {
            LogUtils.Assert(mConflictResolutionTask != null, "Received OnConflictResolved, but conflict resolution task is null");
            mConflictResolutionTask = null;
            // Reported as a successful login regardless of how the resolution task ended, since
            // nothing about its outcome is inspected here.
            FinishWithResult(new SNSLogInFlowResult{LogInSuccessful = true, HadConflicts = true});
        }

        private void OnTaskFinished(object sender, GameTaskEventArgs e)
        {
            mSpinner?.Stop();
        }

        private void FinishWithResult(SNSLogInFlowResult result)
        {
            // Finish comes before SetResult, so if Finished is raised synchronously, the spinner
            // is stopped and SNSManager has released this task before code awaiting LoginTask can
            // continue.
            Finish();
            mTaskCompletionSource.SetResult(result);
        }
    }
}
