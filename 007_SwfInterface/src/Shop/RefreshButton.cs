/*
 * SwfButtonSimple holding an HCIcon and two text fields, RefreshTF and PriceTF.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class RefreshButton : SwfButtonSimple
	{
		public HCIcon Icon;

		public CoppaRefreshTextField RefreshTF;

		public RefreshBtnTextField PriceTF;
	}
}
