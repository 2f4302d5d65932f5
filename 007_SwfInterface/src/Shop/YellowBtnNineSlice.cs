/*
 * Declares the yellow button family for ShopMenu.swf: a normal nine-slice, a pressed nine-slice
 * and YellowButton.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class YellowBtnNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class YellowBtnPressedNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
	/// <summary>
	/// This button's only added member is a TF label field.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class YellowButton : global::SwfInterface.SwfButtonSimple
	{
		public global::SwfInterface.Shop.ButtonTextField TF;
	}
}
