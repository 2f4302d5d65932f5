/*
 * Defines string key constants that all share one prefix, built by compile-time concatenation of
 * const strings.
 */
namespace Game
{
    public static class ResetKeys
    {
        /// <summary>
        /// Every other constant here is built from this prefix, so changing it renames them all;
        /// for example kResetAge becomes "reset_age" and kResetPvPCurr becomes "reset_pvpCurrency".
        /// </summary>
        public const string kResetPrefix      = "reset_";
        public const string kResetAge         = kResetPrefix + "age";
        public const string kResetProfile     = kResetPrefix + "profile";
        public const string kResetSoftCurr    = kResetPrefix + "softCurrency";
        public const string kResetHardCurr    = kResetPrefix + "hardCurrency";
        public const string kResetEnergy      = kResetPrefix + "energy";
        public const string kResetBinEnergy   = kResetPrefix + "binEnergy";
        public const string kResetGuildCurr   = kResetPrefix + "guildCurrency";
        public const string kResetPvPCurr     = kResetPrefix + "pvpCurrency";
        public const string kResetBinCurr     = kResetPrefix + "binCurrency";
    }
}
