/*
 * Result of one login attempt; SNSManager fills in the credential, secret and conflict details
 * only for an account linking conflict.
 */
namespace Game
{
    public class SNSLoginInfo
    {
        public SNSLoginResult LoginResult { get; }
        public SNSConflictDetails ConflictDetails { get; }
        public string Credential { get; }
        public string Secret { get; }
        
        public SNSLoginInfo(SNSLoginResult loginResult, string credential = null, string secret = null, SNSConflictDetails conflictDetailss = null)
        {
            LoginResult = loginResult;
            ConflictDetails = conflictDetailss;
            Credential = credential;
            Secret = secret;
        }
    }
}
