/*
 * SwfButtonSimple exposing one GreenBtnTextField child as TF.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class GreenButton : SwfButtonSimple
	{
		public GreenBtnTextField TF;
	}
}
