/*
 * Declares the item list popup view, with a scrollable item list, a confirm button, a close
 * button, a title and a background. The wrappers its fields use follow it, along with list entry
 * and button background classes that carry the popup's SwfAsset path.
 */
using UserInterface;
using SwfItemListPopup = global::SwfInterface.ItemListPopup;
using ItemListPopup = SwfInterface.ItemListPopup;

namespace SwfInterface.ItemListPopup
{
	[UserInterface.SwfAsset("Flash/ItemListPopup.swf")]
	public class SwfItemListPopupView : PopupView
	{
		public ItemList List;

		public ConfirmButton Btn;

		public CloseButton CloseBtn;

		public TitleTextField TitleTF;

		public BGNineSlice BG;
	}


	public class BGNineSlice : SwfNineSlice
	{
	}

	// SWF File Name : ItemListPopup
	public class ButtonTextField : SwfTextfield
	{
	}

	public class CloseButton : SwfButtonSimple
	{
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}


	[UserInterface.SwfAsset("Flash/ItemListPopup.swf")]
	public class FirstTimeMc : SwfMovieClip
	{
	}

	/// <summary>
	/// This class has no members of its own, so all of its list behaviour comes from the
	/// SwfScrollableList base class.
	/// </summary>
	public class ItemList : SwfScrollableList
	{
	}

	/// <summary>
	/// Each list entry clip holds a FirstTimeMc clip and a Placeholder clip. The entry class and
	/// both of those types carry the SwfAsset attribute with this popup's path.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ItemListPopup.swf")]
	public class ListItem : SwfMovieClip
	{
		public FirstTimeMc First;

		public Placeholder Placeholder;
	}


	// SWF Asset File Name : ItemListPopup.swf
	[UserInterface.SwfAsset("Flash/ItemListPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/ItemListPopup.swf")]
	public class NavyBGOffNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/ItemListPopup.swf")]
	public class NavyBGOnNineSlice : SwfNineSlice
	{
	}


	[UserInterface.SwfAsset("Flash/ItemListPopup.swf")]
	public class Placeholder : SwfMovieClip
	{
	}


	public class TitleTextField : SwfTextfield
	{
	}
}
