/*
 * Defines string key constants for store data: kStores is a full word, and the other eleven are
 * two-letter codes, with all twelve values distinct.
 */
namespace Game
{
    public static class StoreProfileDataKeys
    {
        public const string kStores = "stores";
        public const string kTimesRefreshedEnergy = "re";
        public const string kGeneratedLevel = "gl";
        public const string kStoreSeed = "ss";
        public const string kStoreVisited = "sv";
        public const string kPurchasedItems = "pi";
        public const string kItemSlot = "sl";
        public const string kItemStore = "st";
        public const string kItemId = "id";
        public const string kItemQuantity = "qt";
        public const string kItemCurrencyType = "ct";
        public const string kItemCost = "co";
    }
}
