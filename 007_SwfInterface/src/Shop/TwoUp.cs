/*
 * Declares four empty ShopMenu.swf types: a bundle placeholder, a description text field and two
 * more placeholder clips.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TwoUpBundlePlaceholder : global::SwfInterface.SwfMovieClip
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TwoUpDescTextField : global::SwfInterface.SwfTextfield
	{
	}
	/// <summary>
	/// Neither of the two placeholder types from here down is the type of any ShopItem field.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TwoUpPlaceholder : global::SwfInterface.SwfMovieClip
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TwoUpSlimPlaceholder : global::SwfInterface.SwfMovieClip
	{
	}
}
