/*
 * Describes the guild search popup as a tree of classes that only declare fields. The root view
 * exposes the title, the filter controls, the search and reset buttons and the backgrounds. Nested
 * types such as LevelingWidget, ToggleCheckBox and GuildTypeRadio expose their own parts, down to
 * single text fields. No class here has methods or assigns its fields, so every value is set by
 * code outside these types. Each field's type decides which class the value put into it must be.
 */
using UserInterface;

namespace SwfInterface.AdvancedGuildSearch
{
	/// <summary>
	/// In this file, each type without the SwfAsset attribute is used as the type of a field in
	/// another class here. Several attributed types, such as DividerNineSlice and the green button
	/// nine-slices, are referred to by no field here.
	/// </summary>
	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class SwfAdvancedGuildSearchPopupView : PopupView
	{
		public TitleTextField PopupTitleTF;
		/// <summary>
		/// Awesomeness and InviteOnly have their labels in separate fields on the root view,
		/// AwesomenessTitleTF and InviteOnlyTitleTF, and not inside the controls themselves.
		/// </summary>
		public LevelingWidget Awesomeness;
		public ResetButton ResetBtn;
		public ToggleCheckBox InviteOnly;
		public ConfirmButton SearchBtn;
		public GuildTitleTextField NameTF;
		public CategoryTitleTextField NameTitleTF;
		/// <summary>
		/// PlayerIdTF has the same CategoryTitleTextField type as the other title labels. The only
		/// PlayerIDTextField field is PlayerIDContainer.PlayerID.
		/// </summary>
		public CategoryTitleTextField PlayerIdTF;
		public CategoryTitleTextField MembersTitleTF;
		public GuildTypeRadio PrivacyType;
		public CategoryTitleSmallTextField CountryTitleTF;
		public CategoryTitleTextField AwesomenessTitleTF;
		public CategoryTitleTextField InviteOnlyTitleTF;
		public CountryCodeSmallButton CountryBtn;
		public PlayerIDContainerMC PlayerIDContainer;
		/// <summary>
		/// GuildNamePlaceholderTF shares its type with PlayerIDContainerMC.PlayerIDPlaceholderTF,
		/// so a change to GuildTitlePlaceholderTextField affects both fields.
		/// </summary>
		public GuildTitlePlaceholderTextField GuildNamePlaceholderTF;
		/// <summary>
		/// LanguageSelector is typed as a plain nine-slice backer and not as a button, so it
		/// exposes no child fields.
		/// </summary>
		public TextBackerNineSlice LanguageSelector;
		public PopupBackerNineSlice BG;
	}

	public class ButtonTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class GenericDisabledButtonNineSlice : SwfNineSlice
	{
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public ButtonTextField TF;
	}

	public class CountryFlag : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class DividerNineSlice : SwfNineSlice
	{
	}

	public class ToggleCheckBox : SwfCheckBox
	{
		/// <summary>
		/// Each state clip has its own CheckBoxTextField. A label shown in both the on and the off
		/// state is therefore held by two separate fields, Off.TF and On.TF.
		/// </summary>
		public ToggleOff Off;
		public ToggleOn On;
	}

	public class ToggleOff : SwfMovieClip
	{
		public CheckBoxTextField TF;
	}

	public class ToggleOn : SwfMovieClip
	{
		public CheckBoxTextField TF;
	}

	public class LevelingWidgetDecrementButton : SwfButtonSimple
	{
	}

	public class LevelingWidgetIncrementButton : SwfButtonSimple
	{
	}

	public class LevelSelectorButton : SwfButtonSimple
	{
		public SliderTextField TF;
		/// <summary>
		/// The drag instruction text is two levels down. It is reached from the widget as
		/// Handle.Btn.InstructionTF.TF, while the slider text is Handle.Btn.TF.
		/// </summary>
		public DragInstruction InstructionTF;
	}

	public class DragInstruction : SwfMovieClip
	{
		public DragInstructionTextField TF;
	}

	public class LevelBase : SwfMovieClip
	{
	}

	public class LevelingWidget : SwfMovieClip
	{
		public LevelingWidgetIncrementButton IncreaseBtn;
		public LevelingWidgetDecrementButton ReduceBtn;
		public LevelSelectorAnim Handle;
		/// <summary>
		/// Bounds and Requested share the type LevelProgressRequested, so only the field name tells
		/// them apart. Current and Potential each have a type of their own.
		/// </summary>
		public LevelProgressRequested Bounds;
		public LevelProgressCurrent Current;
		public LevelProgressRequested Requested;
		public LevelPotentialNineSlice Potential;
		public LevelBase Base;
	}

	public class LevelProgressCurrent : SwfMovieClip
	{
	}

	public class LevelProgressRequested : SwfMovieClip
	{
	}

	public class LevelSelectorAnim : SwfMovieClip
	{
		public LevelSelectorButton Btn;
	}

	/// <summary>
	/// No field in this file refers to MaxLevelTextContainer. It groups the attributed MaxTextField
	/// and MaxLevelTextField under one clip.
	/// </summary>
	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class MaxLevelTextContainer : SwfMovieClip
	{
		public MaxTextField MaxTF;
		public MaxLevelTextField LevelTF;
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class ButtonSmallNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class ButtonSmallOnNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class DarkBackerNineSlice : SwfNineSlice
	{
	}

	public class LevelPotentialNineSlice : SwfNineSlice
	{
	}

	public class DragInstructionTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class MaxLevelTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class MaxTextField : SwfTextfield
	{
	}

	public class CheckBoxTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class XpUsedAmountTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class XpUsedTextField : SwfTextfield
	{
	}

	/// <summary>
	/// The radio's options are exactly these five MailCheckBox fields, and each option is labelled
	/// through its own TF.
	/// </summary>
	public class GuildTypeRadio : SwfRadio
	{
		public MailCheckBox One;
		public MailCheckBox Five;
		public MailCheckBox Ten;
		public MailCheckBox Twenty;
		public MailCheckBox TwentyFive;
	}

	public class MailCheckBox : SwfCheckBox
	{
		public MailCheckboxTextField TF;
	}

	public class MailCheckboxTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class GenericGreenButtonNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildSearchPopup.swf")]
	public class GenericGreenButtonPressedNineSlice : SwfNineSlice
	{
	}

	public class PopupBackerNineSlice : SwfNineSlice
	{
	}

	public class TextBackerNineSlice : SwfNineSlice
	{
	}

	public class CategoryTitleTextField : SwfTextfield
	{
	}

	public class CategoryTitleSmallTextField : SwfTextfield
	{
	}

	public class GuildTitleTextField : SwfTextfield
	{
	}

	public class GuildTitlePlaceholderTextField : SwfTextfield
	{
	}

	public class PlayerIDTextField : SwfTextfield
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}

	public class CountryCodeSmallButton : SwfButtonSimple
	{
		public CountryFlag Image;
	}

	/// <summary>
	/// The player ID text and its placeholder are siblings inside this container. The guild name
	/// placeholder, by contrast, sits directly on the root view.
	/// </summary>
	public class PlayerIDContainerMC : SwfMovieClip
	{
		public GuildTitlePlaceholderTextField PlayerIDPlaceholderTF;
		public PlayerIDTextField PlayerID;
	}

	public class ResetButton : SwfButtonSimple
	{
		public ResetButtonTextField TF;
	}

	public class ResetButtonTextField : SwfTextfield
	{
	}

	public class SliderTextField : SwfTextfield
	{
	}
}
