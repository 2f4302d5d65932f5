/*
 * Holds three string keys for flagged-event data and an enum of eleven one-time flags, numbered
 * from FirstLaunch = 0 to FreemiumBarPurchaseEnabled = 10.
 */
namespace Game
{

    public static class FlaggedEventsKeys
    {
        public const string kCompletedGameEvents = "CompletedGameEvents";
        public const string kCompletedTutorials = "CompletedTutorials";
        public const string kTownSquareVisualProfile = "tsvp";
    }

    public enum FlaggedEventsType
    {
        FirstLaunch,
        CampaignBoardAnimationSeen,
        StoreBuilt,
        ArchwayBuilt,
        GuildsBuilt,
        PvPBuilt,
        EventsBuilt,
        ChallengesBuilt,
        IntroVideo,
        AcceptedItalianParentalWarning,
        FreemiumBarPurchaseEnabled
    }
}
