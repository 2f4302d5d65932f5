/*
 * Defines a movie clip tagged with ShopMenu.swf whose one field is a TagTextField label named TF.
 */
using System;
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	[Serializable]
	public class Tag : SwfInterface.SwfMovieClip
	{
		public SwfInterface.Shop.TagTextField TF;
	}
}
