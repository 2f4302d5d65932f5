/*
 * Declares an empty serializable text-field type, held by ShopItem as YouOwnTF.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class YouOwnTextField : global::SwfInterface.SwfTextfield
	{
	}
}
