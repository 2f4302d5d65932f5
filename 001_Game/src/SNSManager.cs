/*
 * Component that runs social network logins. StartLoginToSNSFlow starts the UI-level login task,
 * allows only one at a time, and clears it when the task finishes. That task calls LoginToSNS,
 * which logs into the network, fetches the user id and access token, builds a credential and asks
 * the server to link it. Each failing step returns a distinct result, and a refused link returns
 * the conflict details for resolution.
 */
using System.Threading.Tasks;
using Common;
using Ixtarex.Engine;
using lannelia;
using SNS = lannelia.SocialSystem.SNS;

namespace Game
{
    public class SNSManager : GameComponent
    {
        private SNSLoginGameTask mSNSLoginGameTask;

        public static SNSManager GetInstance() => GameApplication.Instance.GameDefinition.GetComponent<SNSManager>();

        private SocialSystem SocialSystem => OizysManager.GetSystem<SocialSystem>();
        private TorNetServerManager TorNetServerManager => TorNetServerManager.Instance;

        public Task<SNSLogInFlowResult> StartLoginToSNSFlow(SNS snsType, ISpinner spinner)
        {
            LogUtils.Assert(mSNSLoginGameTask == null, "Previous login task was not finished!");
            // A second flow started while one is running gets an already completed failed result
            // instead of a new task.
            if (mSNSLoginGameTask != null)
                return Task.FromResult(new SNSLogInFlowResult { LogInSuccessful = false });
            
            mSNSLoginGameTask = new SNSLoginGameTask(this, snsType, spinner);
            mSNSLoginGameTask.Finished += SNSLoginTaskFinished;
            mSNSLoginGameTask.Run();

            return mSNSLoginGameTask.LoginTask;
        }

        private void SNSLoginTaskFinished(object sender, GameTaskEventArgs e)
        {
            LogUtils.Assert(mSNSLoginGameTask != null, "SNS login task is not supposed to be null at this point");
            mSNSLoginGameTask = null;
        }

        public async Task<SNSLoginInfo> LoginToSNS(SNS snsType)
        {
            SocialLibResponse res = await SocialSystem.LoginToSNSAsync(snsType);
            if (!res.Success)
            {
                return new SNSLoginInfo(SNSLoginResult.FailedToLogin);
            }
            
            SocialLibResponse userIdRes = await SocialSystem.GetUserIDAsync(snsType);
            if (!userIdRes.Success)
            {
                return new SNSLoginInfo(SNSLoginResult.FailedToGetUserId);
            }
            
            SocialLibResponse accessTokenRes = await SocialSystem.GetSNSAccessTokenAsync(snsType);
            if (!accessTokenRes.Success)
            {
                return new SNSLoginInfo(SNSLoginResult.FailedToGetAccessToken);
            }

            // Combines type and user id as "type:userId", for example "gamecenter:42"; null when
            // the type has no string form.
            string credential = UserIdAndSNSTypeToCredential(userIdRes.Data, snsType);
            if (credential == null)
            {
                return new SNSLoginInfo(SNSLoginResult.FailedToGetCredential);
            }

            LinkSNSAccountResponse resp = await TorNetServerManager.LinkSNSAccount(credential, accessTokenRes.Data);
            // IsSuccess reports whether the request itself worked, while LinkingSuccess below
            // reports whether the server accepted the link.
            if (!resp.IsSuccess)
            {
                return new SNSLoginInfo(SNSLoginResult.FailedWhileAttemptedSNSLinking);
            }

            if (!resp.LinkingSuccess)
            {
                LogUtils.Assert(resp.ConflictDetails != null, "Account linking occurred, but no conflict details were provided");
                // Only the conflict result carries the credential and the access token as secret,
                // which the resolution task later sends back to the server.
                return new SNSLoginInfo(SNSLoginResult.AccountLinkingConflict, credential, accessTokenRes.Data, resp.ConflictDetails);
            }
            return new SNSLoginInfo(SNSLoginResult.Success);
        }

        public async Task<SocialLibResponse> LogoutOfSNS(SNS snsType)
        {
            return await SocialSystem.LogoutOfSNSAsync(snsType);
        }

        public bool IsLoggedIn(SNS sns) => SocialSystem.GLSocialIsLoggedIn(sns);

        private static string UserIdAndSNSTypeToCredential(string userId, SNS sns)
        {
            // Null for a network type missing from the converter's table.
            string snsStr = SNSStringConverter.ToString(sns);
            if (snsStr == null)
            {
                LogUtils.Error("Cannot get credential type string!");
                return null;
            }

            return snsStr + ":" + userId;
        }
    }
}
