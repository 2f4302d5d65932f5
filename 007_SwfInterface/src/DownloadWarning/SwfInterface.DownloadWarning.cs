/*
 * Declares the download warning popup: a root view with retry and continue buttons, a title, a
 * description and a background. Both buttons use the one Button class here, so any child field
 * added to Button appears on both. The three attributed nine-slices are referred to by no field in
 * this file.
 */
using UserInterface;

namespace SwfInterface.DownloadWarning
{
	[SwfAsset("Flash/DownloadWarningPopup.swf")]
	public class SwfDownloadWarningPopupView : PopupView
	{
		public Button RetryBtn;
		public Button ContinueBtn;
		public TitleTextField TitleTF;
		public DescriptionTextField DescTF;
		public BGNineSlice BG;
	}

	public class BGNineSlice : SwfNineSlice
	{

	}

	public class Button : SwfButtonSimple
	{
		public ButtonTextField TF;
	}

	public class ButtonTextField : SwfTextfield
	{
	}

	public class DescriptionTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/DownloadWarningPopup.swf")]
	public class GenericNavyPressedNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/DownloadWarningPopup.swf")]
	public class GenericNavyNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/DownloadWarningPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}
}
