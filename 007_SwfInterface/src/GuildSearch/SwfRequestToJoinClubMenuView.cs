/*
 * Declares the display-object classes of the guild search menu; the SwfAsset attributes that are
 * present name Flash/GuildSearchMenu.swf. GuildItemMovieclip holds the fields for one guild:
 * title, description, privacy, logo, member and awesomeness counts with backers, country image and
 * a join button. GuildList is a plain SwfScrollableList subclass, and UnavailablePane wraps a
 * single UnavailableTextField.
 */
using UserInterface;
using SwfInterface.GuildSearch;

namespace SwfInterface.GuildSearch
{
	/// <summary>
	/// Member and awesomeness values each pair a GuildSubtitleTextField title with a
	/// GuildValueTextField amount. Each pair sits over its own TextBackerNineSlice, MemberBG or
	/// AwesomeBG.
	/// </summary>
	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GuildItemMovieclip : SwfMovieClip
	{
		public GuildTitleTextField TitleTF;
		public GuildDescriptionTextField DescriptionTF;
		public GuildPrivacyTextField PrivacyTF;
		public DecalContainer Logo;
		public TextBackerNineSlice MemberBG;
		public TextBackerNineSlice AwesomeBG;
		public GuildSubtitleTextField MembersTitleTF;
		public GuildSubtitleTextField AwesomenessTitleTF;
		public GuildValueTextField MembersAmountTF;
		public GuildValueTextField AwesomenessAmountTF;
		public CountryFlagImage CountryImage;
		public ConfirmButton JoinBtn;
	}

	public class GuildList : SwfScrollableList
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GenericGreenButtonNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GenericGreenButtonPressedNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class LogoBackgroundTintNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class LogoBackerShadowNineSlice : SwfNineSlice
	{
	}
	
	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class TextBackerNineSlice : SwfNineSlice
	{
	}

	/// <summary>
	/// The checkbox and filter text field classes from here through FilterRightShortTextField carry
	/// no SwfAsset attribute, unlike the guild text fields that follow.
	/// </summary>
	public class CheckBoxTextField : SwfTextfield
	{
	}

	public class FilterLeftTextField : SwfTextfield
	{
	}

	public class FilterLeftShortTextField : SwfTextfield
	{
	}

	public class FilterRightTextField : SwfTextfield
	{
	}

	public class FilterRightShortTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GuildDescriptionTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GuildPrivacyTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GuildSubtitleTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GuildTitleTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GuildValueTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class UnavailableBackerNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildSearchMenu.swf")]
	public class GuildInfoBGNineSlice : SwfNineSlice
	{
	}

	public class UnavailablePane : SwfMovieClip
	{
		public UnavailableTextField TF;
	}

	public class UnavailableTextField : SwfTextfield
	{
	}
}
