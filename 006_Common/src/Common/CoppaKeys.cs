/*
 * String keys for the store and energy refresh caps.
 */
namespace Common {
    public static class CoppaKeys {
        public const string kCoppaStoreCRMCap = "StoreMaxRefresh";
        public const string kCoppaEnergyCRMCap = "EnergyMaxRefresh";
    }
}
