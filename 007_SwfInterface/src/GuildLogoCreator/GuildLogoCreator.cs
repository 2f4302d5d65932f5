/*
 * Declares the guild logo creator popup as a PopupView subclass. Its public fields hold a title,
 * three section headings, a logo list, an icon, two tint nine-slices, a save button, two swatch
 * anchors and a background. Small wrapper classes for several of those field types follow it. No
 * field has an initializer, so each stays null until something assigns it.
 */
using System.Drawing;
using UserInterface;
using SwfGuildLogoCreator = global::SwfInterface.GuildLogoCreator;

namespace SwfInterface.GuildLogoCreator
{
	[UserInterface.SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class SwfGuildLogoCreatorPopupView : PopupView
	{
		public PopupTitleTextField TitleTF;

		public SectionTitleTextField DecalTF;

		public SectionTitleTextField BackgroundTF;

		public SectionTitleTextField BorderTF;

		public GuildLogoList LogoList;

		public GuildIcon Icon;

		public LogoBackgroundTintNineSlice BackgroundTint;

		public LogoBorderTintNineSlice BorderTint;

		/// <summary>
		/// Typed with this namespace's ConfirmButton, whose only member is a ButtonTextField label.
		/// </summary>
		public ConfirmButton SaveBtn;

		public SwatchAnchor BackgroundSwatchAnchor;

		public SwatchAnchor BorderSwatchAnchor;

		public BackgroundNineSlice BG;
	}


	public class LogoBorderTintNineSlice : SwfNineSlice
	{
	}

	// SWF File Name : GuildLogoCreatorPopup
	public class ButtonTextField : SwfTextfield
	{
	}

	[UserInterface.SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class GenericDisabledButtonNineSlice : SwfNineSlice
	{
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}

	[UserInterface.SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class ColorSwatch : SwfMovieClip
	{
	}

	public class GuildIcon : SwfMovieClip
	{
	}

	public class SwatchAnchor : SwfMovieClip
	{
	}


	public class PopupTitleTextField : SwfTextfield
	{
	}
}
