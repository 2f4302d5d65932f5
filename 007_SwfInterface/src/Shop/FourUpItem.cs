/*
 * Movie clip exposing one FourUpPlaceholder child through its Placeholder field.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class FourUpItem : SwfMovieClip
	{
		public FourUpPlaceholder Placeholder;
	}
}
