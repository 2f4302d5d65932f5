/*
 * Declares the locked popup view with confirm and close buttons, title and description text, and a
 * background nine-slice, plus wrappers for those types. The confirm button's label is an
 * AutoButtonTextField. Only the view and the three button nine-slice classes carry the SwfAsset
 * attribute.
 */
using UserInterface;
using SwfLockedPopup = global::SwfInterface.LockedPopup;

namespace SwfInterface.LockedPopup
{
	[UserInterface.SwfAsset("Flash/LockedPopup.swf")]
	public class SwfLockedPopupView : PopupView
	{
		public ConfirmButton Btn;

		public CloseButton CloseBtn;

		public DescriptionTextField DescriptionTF;

		public TitleTextField TitleTF;

		/// <summary>
		/// Typed with BGNineSlice, which has no SwfAsset attribute of its own.
		/// </summary>
		public BGNineSlice BG;
	}


	// SWF File Name : LockedPopup
	public class AutoButtonTextField : SwfTextfield
	{
	}

	public class BGNineSlice : SwfNineSlice
	{
	}

	public class CloseButton : SwfButtonSimple
	{
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public AutoButtonTextField TF;
	}


	public class DescriptionTextField : SwfTextfield
	{
	}


	// SWF Asset File Name : LockedPopup.swf
	[UserInterface.SwfAsset("Flash/LockedPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/LockedPopup.swf")]
	public class NavyBGOffNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/LockedPopup.swf")]
	public class NavyBGOnNineSlice : SwfNineSlice
	{
	}


	// SWF File Name : LockedPopup
	public class TitleTextField : SwfTextfield
	{
	}
}
