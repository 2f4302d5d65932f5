/*
 * Memberless nine-slice tagged for ShopMenu.swf, used as AmountProgressBar's bg field.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class AmountBackerNineSlice : SwfNineSlice
	{
	}
}
