/*
 * MenuView subclass for ShopMenu.swf exposing a CategoryList and a DarkPurpleNineSlice background.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class SwfShopMenuView : MenuView
	{
		public CategoryList List;

		public DarkPurpleNineSlice Bg;
	}
}
