/*
 * Declares three enums for activities: their progress state, their kind, and a subtype naming what
 * each one tracks. All values are implicit, so each enum is numbered from 0 in declaration order.
 */
namespace Game
{
    public enum ActivityState
    {
        InProgress,
        Complete,
        Claimed
    }

    public enum ActivityType
    {
        Achievement,
        NonIncrementalAchievement,
        Daily
    }

    /// <summary>
    /// Thirty-two members run from BuildSet = 0 to CompleteTutorialStep = 31. Inserting a member
    /// mid-list renumbers every member after it.
    /// </summary>
    public enum ActivitySubType
    {
        BuildSet,
        UpgradeSet,
        MaxSetRank,

        CollectMF,
        LevelUpMF,
        UpgradeMF,
        MaxMFRank,
        UpgradeAbility,
        GearUpMinifig,
        EquipGear,

        PlayerLevel,

        Purchase,
        
        Free,

        CompleteQuest,
        AutoLootBattle,
        CompleteCampaignChapter,
        PerfectedCampaignChapter,
        CompleteChallenge,
        CompleteChallengeNode,
        CompleteAllDailies,
        OpenGacha,
        CompleteHardNode,
        CompleteAllChapterHardNodes,

        WinPvpFight,
        CompletePvpFight,
        ArenaTierAchieved,

        JoinedGuild,
        UsedBrickSeparator,
        SharedMinifig,
        UsedSharedMinifig,

        CompleteEventNode,

        CompleteTutorialStep,
    }
}
