/*
 * Key strings for reset operations, covering whole-state resets and single-currency resets.
 */
namespace Common {
    public static class ResetKeys{
        // Longform states
        public const string kResetPrefix = "reset_";
        public const string kResetAge = "reset_age";
        public const string kResetProfile = "reset_profile";

        // Exact currency resets
        public const string kResetSoftCurr = "reset_softCurrency";
        public const string kResetHardCurr = "reset_hardCurrency";
        public const string kResetEnergy = "reset_energy";
        public const string kResetBinEnergy = "reset_binEnergy";
        public const string kResetGuildCurr = "reset_guildCurrency";
        public const string kResetPvPCurr = "reset_pvpCurrency";
        public const string kResetBinCurr = "reset_binCurrency";
    }
}
