/*
 * SwfCheckBox that pairs a BlueButton Off child with a YellowButton On child.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class CategoryCheckBox : SwfCheckBox
	{
		public BlueButton Off;

		public YellowButton On;
	}
}
