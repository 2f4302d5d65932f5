/*
 * Declares C# classes that stand for the display objects of the guild management menu. Each class
 * subclasses an Swf base type: MenuView, SwfMovieClip, SwfButtonSimple, SwfCheckBox, SwfRadio,
 * SwfNineSlice, SwfTextfield or SwfScrollableList. Composition runs downward through public
 * fields. SwfGuildManageMenuView holds the edit and leave buttons and a GuildInfoMovieclip, and
 * that clip holds the logo container, text fields and backers. Most classes carry an SwfAsset
 * attribute naming Flash/GuildManageMenu.swf, while some, such as EditButton, GuildIcon and the
 * guild text fields, carry none. None of the classes declares a method, so whatever they do comes
 * from their base types.
 */
using UserInterface;
using SwfInterface.GuildManage;

namespace SwfInterface.GuildManage
{
	/// <summary>
	/// Root view of the menu. Of its three children, only GuildInfoMovieclip nests further content,
	/// and EditButton declares no children of its own.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class SwfGuildManageMenuView : MenuView
	{
		public EditButton EditBtn;
		public LeaveGuildButton LeaveBtn;
		public GuildInfoMovieclip GuildInfo;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class ClearAllButton : SwfButtonSimple
	{
	}

	public class CountryFlagImage : SwfMovieClip
	{
	}

	/// <summary>
	/// Both buttons share the DropdownFilterSmallButton type, so the filter and sort controls
	/// differ only by field name. Each exposes one FilterLeftShortTextField named TF.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class FilterContainer : SwfMovieClip
	{
		public DropdownFilterSmallButton FilterBtn;
		public DropdownFilterSmallButton SortBtn;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class BackerNineSlice : SwfNineSlice
	{
	}

	public class LogoBorderTintNineSlice : SwfNineSlice
	{
	}

	/// <summary>
	/// DemoteBtn, RemoveBtn and PromoteBtn all reuse MakeReadButton, so each one gets its label
	/// through its own MakeReadBtnTextField TF. They sit beside a ClearAllButton and a
	/// BackerNineSlice background.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class BottomBar : SwfMovieClip
	{
		public ClearAllButton ClearAllBtn;
		public BackerNineSlice BG;
		public MakeReadButton DemoteBtn;
		public MakeReadButton RemoveBtn;
		public MakeReadButton PromoteBtn;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class CloseFilterButton : SwfButtonSimple
	{
		public FilterRightTextField FilterTF;
	}

	/// <summary>
	/// Same shape as CloseFilterButton, but labelled through FilterLeftTextField rather than
	/// FilterRightTextField. The smaller variant below uses FilterLeftShortTextField under the
	/// field name TF instead.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class DropdownFilterButton : SwfButtonSimple
	{
		public FilterLeftTextField FilterTF;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class DropdownFilterSmallButton : SwfButtonSimple
	{
		public FilterLeftShortTextField TF;
	}

	public class EditButton : SwfButtonSimple
	{
	}

	/// <summary>
	/// DisabledTF and RegTF are separate fields of different types, so a label meant for both
	/// states lives in two places.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class GenericButton : SwfButtonSimple
	{
		public JoinBtnDisabledTextField DisabledTF;
		public JoinBtnTextField RegTF;
	}

	/// <summary>
	/// CheckBoxOffState and CheckBoxOnState declare identical fields, each with its own SortTypeTF.
	/// A GenericCheckBox therefore holds two label fields, one per state clip.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class CheckBoxOffState : SwfMovieClip
	{
		public CheckBoxTextField SortTypeTF;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class CheckBoxOnState : SwfMovieClip
	{
		public CheckBoxTextField SortTypeTF;
	}

	/// <summary>
	/// All five options share the GenericCheckBox type, so only their field names tell them apart.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class FilterRadio : SwfRadio
	{
		public GenericCheckBox NumMembersCheckBox;
		public GenericCheckBox PowerCheckBox;
		public GenericCheckBox RaidPointsCheckBox;
		public GenericCheckBox RecentActivityCheckBox;
		public GenericCheckBox SuggestedCheckBox;
	}

	/// <summary>
	/// Logo composite that layers border and background tint nine-slices with a GuildIcon clip. It
	/// is reached from GuildInfoMovieclip as Logo.
	/// </summary>
	public class DecalContainer : SwfMovieClip
	{
		public LogoBorderTintNineSlice BorderTint;
		public LogoBackgroundTintNineSlice BackgroundTint;
		public GuildIcon Icon;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberBackerMovieclip : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberBackerHighlightMovieclip : SwfMovieClip
	{
		public MemberBackerHighlightNineSlice HighlightBG;
	}

	/// <summary>
	/// Gathers the collapse button, the FilterRadio of options and a background clip under one
	/// clip.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class FilterOverlay : SwfMovieClip
	{
		public CloseFilterButton FilterCollapseBtn;
		public FilterRadio FilterRadio;
		public OverlayMovieclip OverlayBG;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class GenericCheckBox : SwfCheckBox
	{
		public CheckBoxOnState On;
		public CheckBoxOffState Off;
	}

	/// <summary>
	/// Members and awesomeness are each shown as a GuildSubtitleTextField title paired with a
	/// GuildValueTextField amount. Only the awesomeness pair has a TextBackerNineSlice backer field
	/// here.
	/// </summary>
	public class GuildInfoMovieclip : SwfMovieClip
	{
		public DecalContainer Logo;
		public TextBackerNineSlice AwesomenessBacker;
		public GuildSubtitleTextField MembersTitleTF;
		public GuildSubtitleTextField AwesomenessTitleTF;
		public GuildValueTextField MembersAmountTF;
		public GuildValueTextField AwesomenessAmountTF;
		public CountryFlagImage CountryImage;
		public GuildTitleTextField TitleTF;
		public GuildDescriptionTextField DescriptionTF;
		public GuildPrivacyTextField PrivacyTF;
		public GuildInfoBGNineSlice BG;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class BrickBackerIcon : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class ExpandArrowIcon : SwfMovieClip
	{
	}

	public class GuildIcon : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class OverlayMovieclip : SwfMovieClip
	{
	}

	/// <summary>
	/// MemberItemMovieClip and MemberItemCheckBox below expose the same NameTF, RankTF, LevelTF,
	/// Raid and BG fields. The checkbox form adds On and Off state clips, so the same member fields
	/// can be reached on either form.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberItemMovieClip : SwfMovieClip
	{
		public PlayerListLevelTextField LevelTF;
		public MemberNameTextField NameTF;
		public MemberRankTextField RankTF;
		public RaidTicketsContainer Raid;
		public MemberBackerNineSlice BG;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberItemCheckBox : SwfCheckBox
	{
		public MemberNameTextField NameTF;
		public MemberRankTextField RankTF;
		public PlayerListLevelTextField LevelTF;
		public RaidTicketsContainer Raid;
		public MemberItemOnState On;
		public MemberItemOffState Off;
		public MemberBackerNineSlice BG;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberItemOffState : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberItemOnState : SwfMovieClip
	{
	}

	/// <summary>
	/// LeaderMembersList and MemberMembersList are two distinct SwfScrollableList types with no
	/// fields of their own.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class LeaderMembersList : SwfScrollableList
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberMembersList : SwfScrollableList
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MailCheckBox : SwfCheckBox
	{
		public MailCheckboxTextField TF;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MailCheckboxTextField : SwfTextfield
	{
	}

	/// <summary>
	/// A two-option radio whose Read and Unread choices are both MailCheckBox. Each choice is
	/// labelled by its own MailCheckboxTextField.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MailRadio : SwfRadio
	{
		public MailCheckBox Read;
		public MailCheckBox Unread;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MakeReadBtnTextField : SwfTextfield
	{
	}

	/// <summary>
	/// BottomBar uses this type for its demote, remove and promote slots, so a change to its fields
	/// reaches all three.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MakeReadButton : SwfButtonSimple
	{
		public MakeReadBtnTextField TF;
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class ButtonDisabledNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class ButtonOffPressedNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class ReadButtonOffNineSlice : SwfNineSlice
	{
	}

	public class LogoBackgroundTintNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class LogoBackerShadowNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class ManagementBackerNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberBackerNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberBackerHighlightNineSlice : SwfNineSlice
	{
	}

	public class TextBackerNineSlice : SwfNineSlice
	{
	}

	/// <summary>
	/// The text field classes from here to the end declare nothing. They differ from one another
	/// only by name and, for some, by the SwfAsset attribute.
	/// </summary>
	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class CheckBoxTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class FilterLeftTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class FilterLeftShortTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class FilterRightTextField : SwfTextfield
	{
	}

	public class GuildDescriptionTextField : SwfTextfield
	{
	}

	public class GuildPrivacyTextField : SwfTextfield
	{
	}

	public class GuildSubtitleTextField : SwfTextfield
	{
	}

	public class GuildTitleTextField : SwfTextfield
	{
	}

	public class GuildValueTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class JoinBtnTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class JoinBtnDisabledTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberLevelHighlightTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberNameTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildManageMenu.swf")]
	public class MemberNameHighlightTextField : SwfTextfield
	{
	}
}
