/*
 * Binds an age gate popup made of a confirm button, three external link buttons, title, info and
 * age text fields, and an underscore clip. All three link buttons share ExternalLinkButton, each
 * holding an ExternalTextField, so they differ only by field name on the view. A gender check box
 * and several button and backer nine-slices are declared alongside with the asset path. No methods
 * are declared.
 */
using UserInterface;
namespace SwfInterface.AgeGatePopup {
	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class SwfAgeGatePopupView : PopupView
	{
		public SwfInterface.AgeGatePopup.ConfirmButton Btn;
		/// <summary>
		/// PrivacyBtn, EndUserBtn and TermsBtn are one type, so any handling that must tell them
		/// apart has to use the field, not the type.
		/// </summary>
		public SwfInterface.AgeGatePopup.ExternalLinkButton PrivacyBtn;
		public SwfInterface.AgeGatePopup.ExternalLinkButton EndUserBtn;
		public SwfInterface.AgeGatePopup.ExternalLinkButton TermsBtn;
		public SwfInterface.AgeGatePopup.TitleTextField TitleTF;
		public SwfInterface.AgeGatePopup.AgeTitleTextField AgeTitleTF;
		public SwfInterface.AgeGatePopup.InfoTextField InfoTF;
		public SwfInterface.AgeGatePopup.ValidAgeTextField ValidAgeTF;
		/// <summary>
		/// AgeTF and ValidAgeTF are separate text field types, and Underscore is a plain clip with
		/// no fields.
		/// </summary>
		public SwfInterface.AgeGatePopup.AgeTextField AgeTF;
		public SwfInterface.AgeGatePopup.Info2TextField Info2TF;
		public SwfInterface.AgeGatePopup.AgeUnderscore Underscore;
	}
	
	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class BGNineSlice : SwfNineSlice
	{
	}

	public class AgeTextField : SwfTextfield
	{
	}
	
	public class AgeTitleTextField : SwfTextfield
	{
	}
	
	public class ButtonTextField : SwfTextfield
	{
	}
	
	public class ConfirmButton : SwfButtonSimple
	{
		public SwfInterface.AgeGatePopup.ButtonTextField TF;
	}
	
	public class ExternalLinkButton : SwfButtonSimple
	{
		public SwfInterface.AgeGatePopup.ExternalTextField TF;
	}
	
	public class ExternalTextField : SwfTextfield
	{
	}
	
	/// <summary>
	/// Extends SwfCheckBox with a label text field and off and on state clips. Both state clips are
	/// declared empty.
	/// </summary>
	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class GenderCheckBox : UserInterface.SwfCheckBox
	{
		public SwfInterface.AgeGatePopup.GenderTextField TF;
		public SwfInterface.AgeGatePopup.GenderCheckBoxOffState Off;
		public SwfInterface.AgeGatePopup.GenderCheckBoxOnState On;
	}
	
	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class GenderCheckBoxOffState : SwfMovieClip
	{
	}
	
	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class GenderCheckBoxOnState : SwfMovieClip
	{
	}
	
	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class GenderTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class GenericDisabledButtonNineSlice : SwfNineSlice
	{
		
	}
	
	public class InfoTextField : SwfTextfield
	{
	}
	
	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class TextBackerNineSlice : SwfNineSlice
	{
	}
	
	public class TitleTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class DividerNineSlice : SwfNineSlice
	{
	}
	
	/// <summary>
	/// The green and navy button nine-slices each come as a normal and a pressed type.
	/// </summary>
	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class GenericGreenButtonNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class GenericGreenButtonPressedNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class GenericNavyPressedNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/AgeGatePopup.swf")]
	public class GenericNavyNineSlice : SwfNineSlice
	{
	}
	
	public class Info2TextField : SwfTextfield
	{
	}
	
	public class AgeUnderscore : SwfMovieClip
	{
	}
	
	public class ValidAgeTextField : SwfTextfield
	{
	}

}
