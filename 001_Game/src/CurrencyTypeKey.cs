/*
 * Holds string constants naming currency and resource kinds. Because they are const, each value is
 * copied into calling code when that code compiles, so a changed string takes effect only where
 * callers are rebuilt.
 */
namespace Game
{
	public static class CurrencyTypeKey
	{
        public const string kSoftCurrency    = "SoftCurrency";
        public const string kHardCurrency    = "HardCurrency";
        public const string kPaidHardCurrency = "PaidHardCurrency";

        public const string kEnergy          = "Energy";
        public const string kBinEnergy       = "BinEnergy";
   
		public const string kProfileXP       = "ProfileXP";
		public const string kMinifigXP       = "MinifigXP";

		public const string kBuild_Instruction = "Build_Instruction";
        public const string kSeparator       = "BrickSeparator";

        public const string kPvPCurrency     = "PvPCurrency";

        public const string kGuildCurrency   = "GuildCurrency";

        public const string kBinCurrency     = "BinCurrency";
	}
}
