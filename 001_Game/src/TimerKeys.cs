/*
 * String constants that name timers. Several values differ from their field names: kPvpBattleTimer
 * holds "ArenaBattleCountdown" and kFreeBlindBagCooldown holds "BlindBagRewards_Free". A timer
 * should therefore be looked up by both its field name and its text.
 */
namespace Game
{
    public static class TimerKeys
    {
        public const string kFreeBlindBagCooldown = "BlindBagRewards_Free";
        public const string kFreeBlindBagLimit = "FreeBlindBagLimit";
        public const string kDailyLoginTimer = "DailyLogin";
        public const string kFreeEnergy = "FreeEnergy";
        public const string kFreeEnergyExpiration = "FreeEnergyExpiration";
        public const string kFreeBinEnergy = "FreeBinEnergy";
        public const string kFreeBinEnergyExpiration = "FreeBinEnergyExpiration";
        public const string kPvpBattleTimer = "ArenaBattleCountdown";
        /// <summary>
        /// This value and the one in kSharedMinifigReward are short strings unlike their field
        /// names. Changing either text gives every user of the constant a different key.
        /// </summary>
        public const string kPvpRewardTimer = "pprt";
        public const string kArenaAttemptsLimit = "ArenaAttemptsLimit";
        public const string kArenaAttemptCooldown = "ArenaAttemptCooldown";
        public const string kPeriodicEnergyRegen = "PeriodicEnergyRegen";
        public const string kPeriodicBinEnergyRegen = "PeriodicBinEnergyRegen";
        public const string kCoppaStoreReset = "CoppaStoreCapReset";
        public const string kCoppaEnergyReset = "CoppaEnergyCapReset";
        public const string kRefreshPriceMatrixReset = "RefreshPriceMatrixReset";
        public const string kSharedMinifigReward = "smfr";
    }
}
