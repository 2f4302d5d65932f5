/*
 * Empty SwfNineSlice subclass, used as SwfShopMenuView's Bg field.
 */
namespace SwfInterface.Shop
{
	public class DarkPurpleNineSlice : SwfNineSlice
	{
	}
}
