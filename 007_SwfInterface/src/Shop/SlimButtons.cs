/*
 * Declares the slim button family for ShopMenu.swf. It has blue, green and grey nine-slices,
 * pressed variants for blue and green, an icon clip, a label text field, and SlimGreenButton,
 * which holds that label.
 */
namespace SwfInterface.Shop
{
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class SlimBlueBtnNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
	/// <summary>
	/// This is the pressed variant of the blue slim nine-slice.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class SlimBlueBtnPressedNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class SlimButtonIcon : global::SwfInterface.SwfMovieClip
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class SlimButtonTextField : global::SwfInterface.SwfTextfield
	{
	}
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class SlimGreenBtnNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
	/// <summary>
	/// This is the pressed variant of the green slim nine-slice.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class SlimGreenBtnPressedNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
	/// <summary>
	/// This is the only type here with a member, and ShopItem uses it for TwoUpSlimBtn and
	/// FourUpBtn.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class SlimGreenButton : global::SwfInterface.SwfButtonSimple
	{
		public global::SwfInterface.Shop.SlimButtonTextField TF;
	}
	/// <summary>
	/// No pressed counterpart for grey is declared alongside it.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class SlimGreyBtnNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
