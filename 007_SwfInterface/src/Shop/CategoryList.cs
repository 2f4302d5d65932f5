/*
 * SwfScrollableList subclass without members, so its scrolling comes from the base type.
 */
namespace SwfInterface.Shop
{
	public class CategoryList : SwfScrollableList
	{
	}
}
