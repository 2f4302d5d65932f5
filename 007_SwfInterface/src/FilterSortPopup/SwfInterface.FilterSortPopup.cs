/*
 * Declares the filter and sort popup. Its root view holds a button of type SortButton and a
 * FilterRadio whose only declared child is a Bounds clip.
 */
using UserInterface;

namespace SwfInterface.FilterSortPopup
{
	[SwfAsset("Flash/FilterSortPopup.swf")]
	public class SwfFilterSortPopupView : PopupView
	{
		public SortButton FilterBtn;
		public FilterRadio FilterRadio;
	}

	public class SortButton : SwfButtonSimple
	{
		public FilterSortTextField titleTF;
	}

	[SwfAsset("Flash/FilterSortPopup.swf")]
	public class CheckBoxOffState : SwfMovieClip
	{
		public CheckBoxTextField SortTypeTF;
	}

	[SwfAsset("Flash/FilterSortPopup.swf")]
	public class CheckBoxOnState : SwfMovieClip
	{
		public CheckBoxTextField SortTypeTF;
	}

	public class FilterRadio : SwfRadio
	{
		public CheckboxBoundsMovieClip Bounds;
	}

	public class CheckboxBoundsMovieClip : SwfMovieClip
	{
	}

	/// <summary>
	/// GenericCheckBox keeps its label in both state clips, each with its own SortTypeTF, so the
	/// label text exists twice. Neither GenericCheckBox nor its state clips are referred to by
	/// FilterRadio or by any other field here.
	/// </summary>
	[SwfAsset("Flash/FilterSortPopup.swf")]
	public class GenericCheckBox : SwfCheckBox
	{
		public CheckBoxOnState On;
		public CheckBoxOffState Off;
	}

	[SwfAsset("Flash/FilterSortPopup.swf")]
	public class CheckBoxTextField : SwfTextfield
	{
		
	}

	public class FilterSortTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/FilterSortPopup.swf")]
	public class FilterTitleTextField : SwfTextfield
	{
	}

}
