/*
 * Movie clip exposing one shop ItemList through its List field.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class ItemPane : SwfMovieClip
	{
		public ItemList List;
	}
}
