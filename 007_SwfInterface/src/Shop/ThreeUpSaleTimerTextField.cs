/*
 * Declares an empty text-field type, held by ShopItem as GachaSaleTimerTF.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class ThreeUpSaleTimerTextField : global::SwfInterface.SwfTextfield
	{
	}
}
