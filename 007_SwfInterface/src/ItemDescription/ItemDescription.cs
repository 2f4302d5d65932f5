/*
 * Declares the item description popup view and one wrapper class per field type. The view has
 * title, description and owned text fields, a placeholder clip, a background nine-slice and a
 * close button.
 */
using UserInterface;
using SwfItemDescriptionPopup = global::SwfInterface.ItemDescription;

namespace SwfInterface.ItemDescription
{
	[UserInterface.SwfAsset("Flash/ItemDescriptionPopup.swf")]
	public class SwfItemDescriptionPopupView : PopupView
	{
		public TitleTextField TitleTF;

		public DescriptionTextField DescriptionTF;

		public OwnedTextField OwnedTF;

		public Placeholder Placeholder;

		public BGNineSlice BG;

		public CloseButton CloseBtn;
	}


	// SWF File Name : ItemDescriptionPopup
	public class BGNineSlice : SwfNineSlice
	{
	}

	/// <summary>
	/// This close button has no label field, unlike the confirm buttons in the other popups.
	/// </summary>
	public class CloseButton : SwfButtonSimple
	{
	}


	public class DescriptionTextField : SwfTextfield
	{
	}


	[UserInterface.SwfAsset("Flash/ItemDescriptionPopup.swf")]
	public class GearTierPlaceholder : SwfMovieClip
	{
	}


	public class OwnedTextField : SwfTextfield
	{
	}


	public class Placeholder : SwfMovieClip
	{
	}


	public class TitleTextField : SwfTextfield
	{
	}
}
