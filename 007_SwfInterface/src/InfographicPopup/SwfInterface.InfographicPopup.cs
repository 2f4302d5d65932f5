/*
 * Declares the infographic popup. Its root view holds a title, an InfographicList, left and right
 * arrow buttons, a PipRadio and a background. InfographicItem describes one entry, with a confirm
 * button, a description and a placeholder clip.
 */
using UserInterface;

namespace SwfInterface.InfographicPopup
{
	[SwfAsset("Flash/InfographicPopup.swf")]
	public class SwfInfographicPopupView : PopupView
	{
		public TitleTextField TitleTF;
		public InfographicList List;
		/// <summary>
		/// The two arrows use different types, ArrowButton for RightBtn and ArrowLeftButton for
		/// LeftBtn, so a child added to one does not appear on the other.
		/// </summary>
		public ArrowButton RightBtn;
		public PipRadio Radio;
		public ArrowLeftButton LeftBtn;
		public BGNineSlice BG;
	}

	public class ArrowButton : SwfButtonSimple
	{
	}

	public class ArrowLeftButton : SwfButtonSimple
	{
	}

	[SwfAsset("Flash/InfographicPopup.swf")]
	public class DescriptionTextField : SwfTextfield
	{
	}

	public class BGNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/InfographicPopup.swf")]
	public class ButtonTextField : SwfTextfield
	{
	}

	/// <summary>
	/// ConfirmButton is used only as InfographicItem.Btn. Its label is the attributed
	/// ButtonTextField.
	/// </summary>
	[SwfAsset("Flash/InfographicPopup.swf")]
	public class ConfirmButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}

	[SwfAsset("Flash/InfographicPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/InfographicPopup.swf")]
	public class NavyBGOffNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/InfographicPopup.swf")]
	public class NavyBGOnNineSlice : SwfNineSlice
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/InfographicPopup.swf")]
	public class InfographicItem : SwfMovieClip
	{
		public ConfirmButton Btn;
		public DescriptionTextField DescriptionTF;
		public Placeholder Placeholder;
	}

	public class InfographicList : SwfScrollableList
	{
	}

	/// <summary>
	/// PipCheckBox carries the SwfAsset path, while PipRadio declares no children, so nothing in
	/// this file links the pip boxes to the radio.
	/// </summary>
	[SwfAsset("Flash/InfographicPopup.swf")]
	public class PipCheckBox : SwfCheckBox
	{
	}

	public class PipRadio : SwfRadio
	{
	}

	[SwfAsset("Flash/InfographicPopup.swf")]
	public class Placeholder : SwfMovieClip
	{
	}
}
