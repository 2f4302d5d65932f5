/*
 * Declares the confirmation popup: a root view with a title, a description, a background and
 * confirm and cancel buttons, plus the field-only types those members use. ConfirmButton and
 * CancelButton each hold a ButtonTextField, so both button labels share one text field type.
 */
using UserInterface;

namespace SwfInterface.ConfirmationPopup
{
	[SwfAsset("Flash/ConfirmationPopup.swf")]
	public class SwfConfirmationPopupView : PopupView
	{
		public TitleTextField TitleTF;
		public DescriptionTextField DescTF;
		public BGNineSlice BG;
		public ConfirmButton ConfirmBtn;
		public CancelButton CancelBtn;
	}
	public class BGNineSlice : SwfNineSlice
	{
		
	}

	public class ButtonTextField : SwfTextfield
	{
		
	}

	public class CancelButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}

	public class DescriptionTextField : SwfTextfield
	{
		
	}

	/// <summary>
	/// These five nine-slices carry the popup's SwfAsset path, but no field in this file refers to
	/// them.
	/// </summary>
	[SwfAsset("Flash/ConfirmationPopup.swf")]
	public class GenericNavyPressedNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/ConfirmationPopup.swf")]
	public class GenericNavyNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/ConfirmationPopup.swf")]
	public class GreenBGOffNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/ConfirmationPopup.swf")]
	public class GreenBGOnNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/ConfirmationPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}

	public class TitleTextField : SwfTextfield
	{

	}
}
