/*
 * Holds the SaleAmountTF and TypeTF text fields inside one ShopMenu clip.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class ItemSaleTag : SwfMovieClip
	{
		public SaleAmountTextField SaleAmountTF;

		public SaleTypeTextField TypeTF;
	}
}
