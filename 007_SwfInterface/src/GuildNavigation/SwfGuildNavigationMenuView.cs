/*
 * Declares the display-object classes of the guild navigation menu, each subclassing an Swf base
 * type and linked through public fields. SwfGuildNavigationMenuView exposes two bottom buttons,
 * two InfoContainer panels and two ConfirmButton buttons. ManageBannerButton, with its icon and
 * tint clips, is declared here but is not a field of the view.
 */
using UserInterface;
using SwfInterface.GuildNavigation;

namespace SwfInterface.GuildNavigation
{
	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class SwfGuildNavigationMenuView : MenuView
	{
		public MFSharingButton MFSharingBtn;
		public ShopButton ShopBtn;
		/// <summary>
		/// EventInfo and RaidInfo share InfoContainer, and SearchBtn and CreateGuildBtn share
		/// ConfirmButton. Each pair therefore differs only by field name and carries the same
		/// TitleTF/DescTF or TF children.
		/// </summary>
		public InfoContainer EventInfo;
		public InfoContainer RaidInfo;
		public ConfirmButton SearchBtn;
		public ConfirmButton CreateGuildBtn;
	}

	public class ButtonTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class GenericDisabledButtonNineSlice : SwfNineSlice
	{
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}

	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class LogoBorderTint : SwfMovieClip
	{
	}

	/// <summary>
	/// Builds its logo from a GuildIcon plus background and border tint clips. In this menu the
	/// tints are SwfMovieClip types, not the nine-slices used for logos in the management menu.
	/// </summary>
	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class ManageBannerButton : SwfButtonSimple
	{
		public GuildIcon Icon;
		public LogoBackgroundTint BackgroundTint;
		public LogoBorderTint BorderTint;
	}

	public class MFSharingButton : SwfButtonSimple
	{
		public BottomButtonTextField TF;
	}

	public class ShopButton : SwfButtonSimple
	{
		public BottomButtonTextField TF;
	}

	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class BrickBackerIcon : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class GuildIcon : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class LogoBackgroundTint : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class GenericGreenButtonNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class GenericGreenButtonPressedNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildNavigationMenu.swf")]
	public class TextBackerNineSlice : SwfNineSlice
	{
	}

	public class BottomButtonTextField : SwfTextfield
	{
	}

	public class InfoContainer : SwfMovieClip
	{
		public InfoContainerTitleTextField TitleTF;
		public InfoContainerDescTextField DescTF;
	}

	public class InfoContainerDescTextField : SwfTextfield
	{
	}

	public class InfoContainerTitleTextField : SwfTextfield
	{
	}
}
