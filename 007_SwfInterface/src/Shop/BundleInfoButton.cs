/*
 * Declares an empty serializable simple-button type, held as InfoBtn by ShopItem.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class BundleInfoButton : global::SwfInterface.SwfButtonSimple
	{
	}
}
