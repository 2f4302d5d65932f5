/*
 * Declares an empty movie-clip type, held by ShopItem as GachaSaleTimeBacker.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class ThreeUpSaleTimeBacker : global::SwfInterface.SwfMovieClip
	{
	}
}
