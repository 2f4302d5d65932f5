/*
 * Declares the not-enough-resources popup view and one wrapper class per field type. The view has
 * confirm, go and close buttons, title, description and locked text, a resource icon and a
 * background. The five button-background nine-slice classes carry the SwfAsset attribute with the
 * popup's path, but BGNineSlice, used by the view's BG field, does not.
 */
using System.Drawing;
using UserInterface;
using SwfNotEnoughResourcesPopup = global::SwfInterface.NotEnoughResources;
using NotEnoughResourcesPopup = SwfInterface.NotEnoughResources;

namespace SwfInterface.NotEnoughResources
{
	[UserInterface.SwfAsset("Flash/NotEnoughResourcesPopup.swf")]
	public class SwfNotEnoughResourcesPopupView : PopupView
	{
		public ConfirmButton ConfirmBtn;

		/// <summary>
		/// GoButton and ConfirmButton are separate classes with the same single ButtonTextField
		/// label, so the two buttons differ only in their type and field name.
		/// </summary>
		public GoButton GoBtn;

		public CloseButton CloseBtn;

		public TitleTextField TitleTF;

		public DescriptionTextField DescTF;

		public ResourceIcon Icon;

		/// <summary>
		/// The locked text has its own LockedTextField type, separate from the title and
		/// description types.
		/// </summary>
		public LockedTextField LockedTF;

		public BGNineSlice BG;
	}


	// SWF File Name : NotEnoughResourcesPopup
	public class CloseButton : SwfButtonSimple
	{
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}

	public class GoButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}


	public class ResourceIcon : SwfMovieClip
	{
	}


	// SWF Asset File Name : NotEnoughResourcesPopup.swf
	public class BGNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/NotEnoughResourcesPopup.swf")]
	public class GreenBGOffNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/NotEnoughResourcesPopup.swf")]
	public class GreenBGOnNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/NotEnoughResourcesPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/NotEnoughResourcesPopup.swf")]
	public class NavyBGOffNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/NotEnoughResourcesPopup.swf")]
	public class NavyBGOnNineSlice : SwfNineSlice
	{
	}


	// SWF File Name : NotEnoughResourcesPopup
	public class ButtonTextField : SwfTextfield
	{
	}

	public class DescriptionTextField : SwfTextfield
	{
	}

	public class LockedTextField : SwfTextfield
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}
}
