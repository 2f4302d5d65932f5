/*
 * Declares an empty movie-clip type, used by ShopItem for both GachaPlaceholder and
 * ThreeUpPlaceholder.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class ThreeUpPlaceholder : global::SwfInterface.SwfMovieClip
	{
	}
}
