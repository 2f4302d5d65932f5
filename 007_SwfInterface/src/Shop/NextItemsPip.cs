/*
 * Declares an empty serializable movie-clip type tagged with the ShopMenu.swf asset path.
 */
using System;
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	[Serializable]
	public class NextItemsPip : global::SwfInterface.SwfMovieClip
	{
	}
}
