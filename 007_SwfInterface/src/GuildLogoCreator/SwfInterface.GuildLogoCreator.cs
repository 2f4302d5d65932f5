/*
 * Declares parts of the guild logo creator popup, with no PopupView root class here. It has a
 * GuildLogoList, list entries made of an image and a SelectSquare, several nine-slice backers and
 * a section title field. No field in this file refers to GuildLogoList,
 * LogoBackgroundTintNineSlice, BackgroundNineSlice or SectionTitleTextField.
 */
using UserInterface;

namespace SwfInterface.GuildLogoCreator
{
	[SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class SelectSquare : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class GenericGreenButtonNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class GenericGreenButtonPressedNineSlice : SwfNineSlice
	{
	}

	public class LogoBackgroundTintNineSlice : SwfNineSlice
	{
	}

	public class BackgroundNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class LogoBackerShadowNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class LogoPreviewBGNineSlice : SwfNineSlice
	{
	}

	public class GuildLogoList : SwfScrollableList
	{
	}

	[SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class GuildLogoListItemImage : SwfMovieClip
	{
	}

	/// <summary>
	/// Each entry keeps its Selected square as a child separate from its Image, so the selection
	/// display is held apart from the logo picture.
	/// </summary>
	[SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class GuildLogoListItem : SwfMovieClip
	{
		public GuildLogoListItemImage Image;
		public SelectSquare Selected;
	}

	[SwfAsset("Flash/GuildLogoCreatorPopup.swf")]
	public class TitleBGNineSlice : SwfNineSlice
	{
	}

	public class SectionTitleTextField : SwfTextfield
	{
	}
}
