namespace SwfInterface.Shop
{
	/// <summary>
	/// An amount display, with its backer nine-slice declared alongside it.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class ResourceAmount : global::UserInterface.SwfMovieClip
	{
		public global::SwfInterface.Shop.ResourceAmountTextField TF;
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class ResourceAmountTextField : global::UserInterface.SwfTextfield
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class TextBackerNineSlice : global::UserInterface.SwfNineSlice
	{
	}
}
