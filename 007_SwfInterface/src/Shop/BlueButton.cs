/*
 * SwfButtonSimple with one text field, used as CategoryCheckBox's Off child.
 */
using UserInterface;

namespace SwfInterface.Shop
{
	[SwfAsset("Flash/ShopMenu.swf")]
	public class BlueButton : SwfButtonSimple
	{
		public CategoryOffButtonTextField TF;
	}
}
