/*
 * Holds localization keys for store text as static strings, each valued as STORE, a dot and the
 * field name. The keys are grouped as pack names, categories, purchase-state title and description
 * pairs, limit texts, and store section labels. The string value is what serves as the key, so
 * renaming a field alone leaves its key unchanged.
 */
namespace Game.Localization
{
    public class STORE
    {
        #region Private Methods

        #endregion //Private Methods

        #region Properties

        /// <summary>
        /// Name keys for the gem packs numbered 1 to 6, plus the packs suffixed H and Y; these
        /// packs have no matching description keys here.
        /// </summary>
        public static string Gems_Pack_1_Name = "STORE.Gems_Pack_1_Name";

        public static string Gems_Pack_2_Name = "STORE.Gems_Pack_2_Name";

        public static string Gems_Pack_3_Name = "STORE.Gems_Pack_3_Name";

        public static string Gems_Pack_4_Name = "STORE.Gems_Pack_4_Name";

        public static string Gems_Pack_5_Name = "STORE.Gems_Pack_5_Name";

        public static string Gems_Pack_6_Name = "STORE.Gems_Pack_6_Name";

        public static string Gems_Pack_H_Name = "STORE.Gems_Pack_H_Name";

        public static string Gems_Pack_Y_Name = "STORE.Gems_Pack_Y_Name";

        /// <summary>
        /// Category labels for bags and bundles.
        /// </summary>
        public static string CATEGORY_BAGS = "STORE.CATEGORY_BAGS";

        public static string CATEGORY_BUNDLES = "STORE.CATEGORY_BUNDLES";

        /// <summary>
        /// Description keys for the energy and refresh limits; no title keys accompany them.
        /// </summary>
        public static string COPPA_ENERGY_LIMIT_DESC = "STORE.COPPA_ENERGY_LIMIT_DESC";

        public static string COPPA_REFRESH_LIMIT_DESC = "STORE.COPPA_REFRESH_LIMIT_DESC";

        /// <summary>
        /// Delay and failure messages each come as a DESC and TITLE pair.
        /// </summary>
        public static string PURCHASE_DELAY_DESC = "STORE.PURCHASE_DELAY_DESC";

        public static string PURCHASE_DELAY_TITLE = "STORE.PURCHASE_DELAY_TITLE";

        public static string PURCHASE_FAILED_DESC = "STORE.PURCHASE_FAILED_DESC";

        public static string PURCHASE_FAILED_TITLE = "STORE.PURCHASE_FAILED_TITLE";

        /// <summary>
        /// The limit text is split into days and hours variants, with one shared title.
        /// </summary>
        public static string PURCHASE_LIMIT_TEXT_DAYS = "STORE.PURCHASE_LIMIT_TEXT_DAYS";

        public static string PURCHASE_LIMIT_TEXT_HOURS = "STORE.PURCHASE_LIMIT_TEXT_HOURS";

        public static string PURCHASE_LIMIT_TITLE = "STORE.PURCHASE_LIMIT_TITLE";

        public static string REFRESH_SHOP_TITLE = "STORE.REFRESH_SHOP_TITLE";

        public static string RESETS_IN = "STORE.RESETS_IN";

        /// <summary>
        /// Soft currency packs 1 to 3 each have a DESC and a NAME key.
        /// </summary>
        public static string SOFT_CURRENCY_PACK_1_DESC = "STORE.SOFT_CURRENCY_PACK_1_DESC";

        public static string SOFT_CURRENCY_PACK_1_NAME = "STORE.SOFT_CURRENCY_PACK_1_NAME";

        public static string SOFT_CURRENCY_PACK_2_DESC = "STORE.SOFT_CURRENCY_PACK_2_DESC";

        public static string SOFT_CURRENCY_PACK_2_NAME = "STORE.SOFT_CURRENCY_PACK_2_NAME";

        public static string SOFT_CURRENCY_PACK_3_DESC = "STORE.SOFT_CURRENCY_PACK_3_DESC";

        public static string SOFT_CURRENCY_PACK_3_NAME = "STORE.SOFT_CURRENCY_PACK_3_NAME";

        /// <summary>
        /// Section and transaction labels for the store, including confirm and transaction title
        /// pairs.
        /// </summary>
        public static string STORE_BIN = "STORE.STORE_BIN";

        public static string STORE_BUNDLESANDBAGS = "STORE.STORE_BUNDLESANDBAGS";

        public static string STORE_COSTS_REAL_MONEY = "STORE.STORE_COSTS_REAL_MONEY";

        public static string STORE_DEAL_ON_FOR = "STORE.STORE_DEAL_ON_FOR";

        public static string STORE_GUILD = "STORE.STORE_GUILD";

        public static string STORE_IAP = "STORE.STORE_IAP";

        public static string STORE_MARKETPLACE = "STORE.STORE_MARKETPLACE";

        public static string STORE_PURCHASE_CONFIRM_DESC = "STORE.STORE_PURCHASE_CONFIRM_DESC";

        public static string STORE_PURCHASE_CONFIRM_TITLE = "STORE.STORE_PURCHASE_CONFIRM_TITLE";

        public static string STORE_PVP = "STORE.STORE_PVP";

        public static string STORE_RESOURCES = "STORE.STORE_RESOURCES";

        public static string STORE_TRANSACTION_PROGRESS = "STORE.STORE_TRANSACTION_PROGRESS";

        public static string STORE_TRANSACTION_TITLE = "STORE.STORE_TRANSACTION_TITLE";

        /// <summary>
        /// The last key in the class.
        /// </summary>
        public static string STORE_UNAVAILABLE = "STORE.STORE_UNAVAILABLE";

        #endregion //Properties
    }
}
