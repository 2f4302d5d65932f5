/*
 * Declares the notification popup view and its wrappers, with the same field layout as the locked
 * popup: a confirm button labelled by an AutoButtonTextField, a close button, description and
 * title text, and a background nine-slice. The types are declared again in this namespace, so they
 * are distinct from the locked popup's types of the same names.
 */
using UserInterface;
using SwfNotificationPopup = global::SwfInterface.NotificationPopup;
using NotificationPopup = SwfInterface.NotificationPopup;

namespace SwfInterface.NotificationPopup
{
	[UserInterface.SwfAsset("Flash/NotificationPopup.swf")]
	public class SwfNotificationPopupView : PopupView
	{
		public ConfirmButton Btn;

		public CloseButton CloseBtn;

		public DescriptionTextField DescriptionTF;

		public TitleTextField TitleTF;

		public BGNineSlice BG;
	}


	// SWF File Name : NotificationPopup
	public class CloseButton : SwfButtonSimple
	{
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public AutoButtonTextField TF;
	}


	// SWF Asset File Name : NotificationPopup.swf
	public class BGNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/NotificationPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/NotificationPopup.swf")]
	public class NavyBGOffNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/NotificationPopup.swf")]
	public class NavyBGOnNineSlice : SwfNineSlice
	{
	}


	// SWF File Name : NotificationPopup
	public class AutoButtonTextField : SwfTextfield
	{
	}

	public class DescriptionTextField : SwfTextfield
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}
}
