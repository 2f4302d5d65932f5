namespace SwfInterface.Shop
{
	/// <summary>
	/// The placeholder for the two-up bundle art.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TwoUpBundlePlaceholder : global::UserInterface.SwfMovieClip
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TwoUpDescTextField : global::UserInterface.SwfTextfield
	{
	}
	/// <summary>
	/// Two-up placeholders for the regular and slim layouts.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TwoUpPlaceholder : global::UserInterface.SwfMovieClip
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TwoUpSlimPlaceholder : global::UserInterface.SwfMovieClip
	{
	}
}
