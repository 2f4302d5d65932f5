/*
 * Declares three ShopMenu.swf types: a ResourceAmount clip, the text-field type it holds as TF,
 * and a text backer nine-slice.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class ResourceAmount : global::SwfInterface.SwfMovieClip
	{
		public global::SwfInterface.Shop.ResourceAmountTextField TF;
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class ResourceAmountTextField : global::SwfInterface.SwfTextfield
	{
	}
	/// <summary>
	/// None of ResourceAmount's fields use this nine-slice; it is only declared in the same file.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TextBackerNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
