/*
 * Binds a pause menu popup. The root view holds a confirm button, an audio check box, title and
 * description text, two win-condition image clips, a close button and a background nine-slice. The
 * check box's on and off states are clips that each wrap a check box text field, and the confirm
 * button wraps a button text field. No methods are declared, so behavior comes from the
 * UserInterface base types.
 */
using UserInterface;
namespace SwfInterface.APPauseMenu 
{
	[SwfAsset("Flash/APPauseMenuPopup.swf")]
	public class SwfAPPauseMenuPopupView:PopupView
	{
		
				public SwfInterface.APPauseMenu.ConfirmButton Btn;
		public SwfInterface.APPauseMenu.AudioCheckBox AudioChk;
		public SwfInterface.APPauseMenu.TitleTextField TitleTF;
		public SwfInterface.APPauseMenu.AudioTitleTextField AudioTitleTF;
		public SwfInterface.APPauseMenu.DescriptionTextField DescTF;
		public SwfInterface.APPauseMenu.WinConditionImage WinCondition;
		/// <summary>
		/// WinCondition and Exclaimation are separate fields that share the WinConditionImage type.
		/// </summary>
		public SwfInterface.APPauseMenu.WinConditionImage Exclaimation;
		public SwfInterface.APPauseMenu.CloseButton CloseBtn;
		public SwfInterface.APPauseMenu.BGNineSlice BG;
	}
	/// <summary>
	/// The off and on states are distinct clip types, yet each exposes a TF of the same
	/// CheckBoxTextField type.
	/// </summary>
	public class AudioCheckBox : UserInterface.SwfCheckBox
	{
		
				public SwfInterface.APPauseMenu.AudioOff Off;
		public SwfInterface.APPauseMenu.AudioOn On;
	}
	public class AudioOff:SwfMovieClip
	{
		
				public SwfInterface.APPauseMenu.CheckBoxTextField TF;
	}
	public class AudioOn:SwfMovieClip
	{
		
				public SwfInterface.APPauseMenu.CheckBoxTextField TF;
	}
	public class AudioTitleTextField:SwfTextfield
	{
		}

	public class BGNineSlice:SwfNineSlice
	{
		}

	public class ButtonTextField:SwfTextfield
	{
		}

	public class CheckBoxTextField:SwfTextfield
	{
		}

	public class CloseButton:SwfButtonSimple
	{
		}

	public class ConfirmButton:SwfButtonSimple
	{
		
				public SwfInterface.APPauseMenu.ButtonTextField TF;
		}

	public class DescriptionTextField:SwfTextfield
	{
		}

	/// <summary>
	/// These nine-slice and text field types carry the asset attribute and declare no fields.
	/// </summary>
	[SwfAsset("Flash/APPauseMenuPopup.swf")]
	public class DividerNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APPauseMenuPopup.swf")]
	public class GoalsTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APPauseMenuPopup.swf")]
	public class HowToTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APPauseMenuPopup.swf")]
	public class LockedBtnNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APPauseMenuPopup.swf")]
	public class NavyBGOffNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APPauseMenuPopup.swf")]
	public class NavyBGOnNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APPauseMenuPopup.swf")]
	public class SubtitleBackerNineSlice:SwfNineSlice
	{
		}

	public class TitleTextField:SwfTextfield
	{
		}

	public class WinConditionImage:SwfMovieClip
	{
	}
}
