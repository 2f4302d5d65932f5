/*
 * Declares the gacha odds popup. Its root view holds close, confirm and see-more buttons,
 * description and title fields, two OrTextField fields, an ItemOptions block and a background.
 * ItemOptions has exactly three ItemCategory slots, Item0 to Item2, and each has a title, an
 * amount, an icon and a backer.
 */
using UserInterface;

namespace SwfInterface.GachaOddsPopup
{
	[SwfAsset("Flash/GachaOddsPopup.swf")]
	public class SwfGachaOddsPopupView : PopupView
	{
		public ConfirmButton Btn;
		public CloseButton CloseBtn;
		public SeeMoreButton SeeMoreBtn;
		public DescriptionTextField DescriptionTF;
		public TitleTextField TitleTF;
		public OrTextField Or0TF;
		public OrTextField Or1TF;
		public ItemOptions Items;
		public BGNineSlice BG;
	}

	public class CloseButton : SwfButtonSimple
	{
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public AutoButtonTextField TF;
	}

	public class SeeMoreButton : SwfButtonSimple
	{
		public SeeMoreTextField TF;
	}

	public class CategoryBacker : SwfMovieClip
	{
	}

	public class CategoryIcon : SwfMovieClip
	{
	}

	/// <summary>
	/// ItemAmount pairs the amount text with a nine-slice backer of its own, kept apart from the
	/// category's CategoryBacker.
	/// </summary>
	public class ItemAmount : SwfMovieClip
	{
		public AmountTextField TF;
		public AmountBackerNineSlice Backer;
	}

	public class ItemCategory : SwfMovieClip
	{
		public CategoryTitleTextField TitleTF;
		public ItemAmount Amount;
		public CategoryIcon Icon;
		public CategoryBacker Backer;
	}

	/// <summary>
	/// ItemOptions is a plain movie clip and not a scrollable list, so its number of categories is
	/// set by these three fields.
	/// </summary>
	public class ItemOptions : SwfMovieClip
	{
		public ItemCategory Item0;
		public ItemCategory Item1;
		public ItemCategory Item2;
	}

	/// <summary>
	/// In this file, only the green and locked nine-slices carry the SwfAsset path.
	/// AmountBackerNineSlice and BGNineSlice appear through the fields ItemAmount.Backer and the
	/// root BG.
	/// </summary>
	public class AmountBackerNineSlice : SwfNineSlice
	{
	}

	public class BGNineSlice : SwfNineSlice
	{
		
	}

	[SwfAsset("Flash/GachaOddsPopup.swf")]
	public class GreenBGOffNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GachaOddsPopup.swf")]
	public class GreenBGOnNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GachaOddsPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}

	public class AmountTextField : SwfTextfield
	{
	}

	public class AutoButtonTextField : SwfTextfield
	{
	}

	public class CategoryTitleTextField : SwfTextfield
	{
	}

	public class DescriptionTextField : SwfTextfield
	{
		
	}

	public class OrTextField : SwfTextfield
	{
		
	}

	public class SeeMoreTextField : SwfTextfield
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}

}
