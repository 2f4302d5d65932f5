/*
 * Holds the relative paths of the PNG images in the Menus/images/store folder, buttons, a sidebar
 * backer and shop card backers, as public const strings. Nothing is loaded or checked here.
 */
namespace UserInterface.Assets
{
	public static class Store
	{
		public const string kBtnGenericGreen = "Menus/images/store/btn_generic_green.png";
		public const string kBtnGenericTeal = "Menus/images/store/btn_generic_teal.png";
		public const string kBtnSelectedSidebarYlw = "Menus/images/store/btn_selected_sidebar_ylw.png";
		public const string kScreenSidebarBacker = "Menus/images/store/screen_sidebar_backer.png";
		/// <summary>
		/// The two card backers differ only in the _long or _short ending.
		/// </summary>
		public const string kShopCardBackerLong = "Menus/images/store/shop_card_backer_long.png";
		public const string kShopCardBackerShort = "Menus/images/store/shop_card_backer_short.png";
	}
}
