namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class YellowBtnNineSlice : global::UserInterface.SwfNineSlice
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class YellowBtnPressedNineSlice : global::UserInterface.SwfNineSlice
	{
	}
	/// <summary>
	/// Yellow shop button. Its label uses the shared ButtonTextField type.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class YellowButton : global::UserInterface.SwfButtonSimple
	{
		public global::SwfInterface.Shop.ButtonTextField TF;
	}
}
