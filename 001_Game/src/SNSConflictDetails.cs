/*
 * Holds the server's description of one social account linking conflict and both competing
 * profiles.
 */
namespace Game
{
    public class SNSConflictDetails
    {
        // Result of LoginToSNS call
        public bool CanRelinkAll;
        public bool ReversibleSwitch;
        public bool HasThisTypeOfCredential;
        public SNSConflictProfileData MyData;
        public SNSConflictProfileData TheirData;
    }
}
