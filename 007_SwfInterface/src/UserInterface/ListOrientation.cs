/*
 * Enums for list layout; None, the first member, is each alignment's default value.
 */
namespace UserInterface
{
	public enum ListOrientation
	{
		Horizontal,
		Vertical
	}

	public enum ListScrollingDirection
	{
		Forward,
		Backward
	}

	public enum ListItemHAlignment
	{
		None,
		Left,
		Center,
		Right
	}

	public enum ListItemVAlignment
	{
		None,
		Top,
		Center,
		Bottom
	}
}
