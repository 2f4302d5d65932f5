/*
 * Declares an empty serializable text-field type, used as the TF label of Tag.
 */
using System;
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	[Serializable]
	public class TagTextField : global::SwfInterface.SwfTextfield
	{
	}
}
