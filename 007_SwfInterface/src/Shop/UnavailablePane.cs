/*
 * Declares the unavailable-pane types for ShopMenu.swf: a backer nine-slice, an image placeholder,
 * a text field, and UnavailablePane, which holds the placeholder and text field. A weekly backer
 * nine-slice is declared alongside them.
 */
using System;
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	[Serializable]
	public class UnavailableBackerNineSlice : SwfNineSlice
	{
	}
	[SwfAsset("Flash/ShopMenu.swf")]
	[Serializable]
	public class UnavailableImagePlaceholder : global::SwfInterface.SwfMovieClip
	{
	}
	/// <summary>
	/// This pane's two fields are typed with the placeholder clip above and the text field below.
	/// </summary>
	[global::UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class UnavailablePane : global::SwfInterface.SwfMovieClip
	{
		public global::SwfInterface.Shop.UnavailableImagePlaceholder Placeholder;

		public global::SwfInterface.Shop.UnavailableTextField TF;
	}

	[global::UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class UnavailableTextField : global::SwfInterface.SwfTextfield
	{
	}

	/// <summary>
	/// No other type in this group references this nine-slice.
	/// </summary>
	[global::UserInterface.SwfAsset("Flash/ShopMenu.swf")]
	[global::System.Serializable]
	public class WeeklyBackerNineSlice : global::SwfInterface.SwfNineSlice
	{
	}
}
