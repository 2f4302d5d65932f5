/*
 * Declares an empty serializable text-field type tagged with the ShopMenu.swf asset path.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class NotificationTextField : global::SwfInterface.SwfTextfield
	{
	}
}
