/*
 * Collects two FilterCheckBox controls, FilterChk and SortChk, with the item list, its title and
 * unavailable text fields, two arrow clips and a background.
 */
using UserInterface;

namespace SwfInterface.TeamSelection
{
	[SwfAsset("Flash/TeamSelectionMenu.swf")]
	public class ItemSelector : SwfMovieClip
	{
		public FilterCheckBox FilterChk;

		public FilterCheckBox SortChk;

		public ItemList List;

		public ItemListUnavailableTextField UnavailableTF;

		public ListTitleTextField TitleTF;

		public MinifigArrow MinifigArrow;

		public SetArrow SetArrow;

		public GenericBackerNineSlice BG;
	}
}
