/*
 * Declares the insufficient-energy popup view and the wrapper types its fields use: buttons for
 * waiting, confirming, buying and closing, a refresh counter, a timer, title and description text,
 * and a resource icon. Some wrappers nest further wrappers, so the popup's structure is a tree;
 * for example, the view holds TimerContainer, which holds its own time text, label and clock icon.
 * The button container classes and the nine-slice classes other than BGNineSlice carry the
 * SwfAsset attribute with the same path as the view.
 */
using System.Drawing;
using UserInterface;
using SwfInsufficientEnergyPopup = global::SwfInterface.InsufficientEnergy;

namespace SwfInterface.InsufficientEnergy
{
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class SwfInsufficientEnergyPopupView : PopupView
	{
		public RefreshesContainer Refresh;

		public GenericButton WaitButton;

		public TimerContainer TimerCon;

		public ConfirmButton ConfirmBtn;

		public BuyButton BuyBtn;

		public CloseButton CloseBtn;

		public TitleTextField TitleTF;

		/// <summary>
		/// ReceiveEnergyTF and PayTF share the DescriptionTextField type, so only the field name
		/// tells the two texts apart.
		/// </summary>
		public DescriptionTextField ReceiveEnergyTF;

		public ResourceIcon Icon;

		public DescriptionTextField PayTF;

		/// <summary>
		/// This field is named BGr, not BG as in the other popups here, so code that reads it must
		/// use this exact name.
		/// </summary>
		public BGNineSlice BGr;
	}


	// BUTTONS
	public class BuyButton : SwfButtonSimple
	{
		/// <summary>
		/// BuyButton and ConfirmButton each hold a ButtonTextField label, while GenericButton uses
		/// BottomButtonOffTextField instead.
		/// </summary>
		public ButtonTextField TF;
	}

	public class CloseButton : SwfButtonSimple	
	{
	}


	public class ConfirmButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}


	// SWF File Name : InsufficientEnergyPopup
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class ButtonDisabledContainer  : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class ButtonOffContainer : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class ButtonOffPressedContainer : SwfMovieClip
	{
	}
	
	public class GenericButton : SwfButtonSimple
	{
		public BottomButtonOffTextField TF;
	}

	public class ClockIcon : SwfMovieClip
	{
	}


	public class RefreshesInTextField : SwfTextfield
	{
	}
	
	public class RefreshesInTimeTextField : SwfTextfield
	{
	}

	public class ResourceIcon : SwfMovieClip
	{
	}


	public class BGNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class GreenBGOffNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class GreenBGOnNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class NavyBGOffNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class NavyBGOnNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class ButtonDisabledNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class ButtonOffNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class ButtonOffPressedNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/InsufficientEnergyPopup.swf")]
	public class TextBackerNineSlice : SwfNineSlice
	{
	}


	public class ButtonTextField : SwfTextfield
	{
	}
	
	public class DescriptionTextField : SwfTextfield
	{
	}

	public class BottomButtonOffTextField : SwfTextfield
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}

	public class RefreshesContainer : SwfMovieClip
	{
		/// <summary>
		/// The refresh count text sits one level below the view and is reached as
		/// Refresh.RefreshesRemainingTF.
		/// </summary>
		public RefreshesRemainingTextField RefreshesRemainingTF;
	}

	public class RefreshesRemainingTextField : SwfTextfield
	{
	}

	public class TimerContainer : SwfMovieClip
	{
		/// <summary>
		/// The view reaches these three fields as TimerCon.TimeTF, TimerCon.Icon and TimerCon.TF.
		/// </summary>
		public RefreshesInTimeTextField TimeTF;

		public ClockIcon Icon;

		public RefreshesInTextField TF;
	}
}
