/*
 * Login outcomes: Success is 0, and every other member is a distinct non-success result.
 */
namespace Game
{
    public enum SNSLoginResult
    {
          Success
        , AccountLinkingConflict

        , FailedToLogin
        , FailedToGetUserId
        , FailedToGetAccessToken
        , FailedToGetCredential

        , FailedWhileAttemptedSNSLinking
    }
}
