/*
 * Declares the parental info popup view with a confirm button, a scroll bar, title and instruction
 * text, and a scrollable info list, plus the wrapper types those fields use. InfoList extends
 * SwfScrollableList with no members of its own. ScrollBar here is a plain SwfMovieClip subclass
 * declared in this namespace.
 */
using UserInterface;
using SwfParentalInfoPopup = global::SwfInterface.ParentalInfoPopup;
using ParentalInfoPopup = SwfInterface.ParentalInfoPopup;

namespace SwfInterface.ParentalInfoPopup
{
	[UserInterface.SwfAsset("Flash/ParentalInfoPopup.swf")]
	public class SwfParentalInfoPopupView : PopupView
	{
		public ConfirmButton Btn;

		public ScrollBar ListScrollBar;

		public TitleTextField TitleTF;

		public InstructionTextField InstructionTF;

		public InfoList InfoList;
	}


	// SWF File Name : ParentalInfoPopup
	public class ConfirmButton : SwfButtonSimple
	{
		/// <summary>
		/// The confirm button's label is typed with this namespace's ButtonTextField, not the text
		/// field type of any other popup.
		/// </summary>
		public ButtonTextField TF;
	}

	public class InfoList : SwfScrollableList
	{
	}


	// SWF Asset File Name : ParentalInfoPopup.swf
	[UserInterface.SwfAsset("Flash/ParentalInfoPopup.swf")]
	public class BGNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/ParentalInfoPopup.swf")]
	public class GenericDisabledButtonNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/ParentalInfoPopup.swf")]
	public class GenericGreenButtonNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/ParentalInfoPopup.swf")]
	public class GenericGreenButtonPressedNineSlice : SwfNineSlice
	{
	}


	// SWF File Name : ParentalInfoPopup
	public class ButtonTextField : SwfTextfield
	{
	}

	/// <summary>
	/// InfoTextField and InfoItemTextField carry the SwfAsset attribute, unlike the instruction,
	/// title and button text fields.
	/// </summary>
	[UserInterface.SwfAsset("Flash/ParentalInfoPopup.swf")]
	public class InfoTextField : SwfTextfield
	{
	}

	[UserInterface.SwfAsset("Flash/ParentalInfoPopup.swf")]
	public class InfoItemTextField : SwfTextfield
	{
	}

	public class InstructionTextField : SwfTextfield
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}


	public class ScrollBar : SwfMovieClip
	{
	}
}
