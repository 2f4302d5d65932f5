/*
 * Declares the element classes for the guild creation menu. The menu view collects buttons, two
 * radio groups, a country selector, title text fields, a decal container and two select boxes.
 * Many fields share one type, so a change to a class such as CategoryTitleTextField or SelectBox
 * applies to every field that uses it. Classes tagged with GuildCreateMenu.swf sit beside untagged
 * ones such as ConfirmButton, RandomButton and SelectBox.
 */
using Common;


namespace SwfInterface.GuildCreate
{
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class SwfGuildCreateMenuView : UserInterface.MenuView
	{
		/// <summary>
		/// RandomizeBtn and RandomizeLogoBtn share the RandomButton type and differ only by field.
		/// </summary>
		public RandomButton RandomizeBtn;		
		public ConfirmButton CreateBtn;		
		public RandomButton RandomizeLogoBtn;		
		/// <summary>
		/// PrivacyType and GuildRank are SwfRadio subclasses whose options are each a MailCheckBox
		/// with its own text field.
		/// </summary>
		public GuildTypeRadio PrivacyType;		
		public GuildRankRadio GuildRank;		
		public CountrySelectorButton CountrySelector;		
		/// <summary>
		/// Five title fields share CategoryTitleTextField, while the two below use
		/// SmallTitleTextField and the guild name uses GuildTitleTextField.
		/// </summary>
		public CategoryTitleTextField RaidRankTitleTF;		
		public CategoryTitleTextField PrivacyTitleTF;		
		public CategoryTitleTextField LanguageTitleTF;		
		public CategoryTitleTextField NameTitleTF;		
		public CategoryTitleTextField DecalTitleTF;		
		public GuildTitleTextField NameTF;		
		public SmallTitleTextField SeriousLevelTitleTF;		
		public SmallTitleTextField RaidFrequencyTitleTF;		
		public DecalContainer DecalInfo;		
		public EditButton EditBtn;		
		/// <summary>
		/// Both select boxes use SelectBox, each with its own text field and previous and next
		/// arrow buttons.
		/// </summary>
		public SelectBox GuildSeriousness;		
		public SelectBox GuildFrequency;		
	}
	
	public class ButtonTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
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
	
	public class CountryNameTextField : SwfTextfield
	{
	}
	
	public class CountrySelectorButton : SwfButtonSimple
	{
		public CountryFlag Image;		
		public CountryNameTextField TF;		
		public TextBackerNineSlice LanguageSelector;		
	}
	
	public class EditButton : SwfButtonSimple
	{
	}
	
	public class LogoBorderTintNineSlice : SwfNineSlice
	{
	}
	
	public class RandomButton : SwfButtonSimple
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelingWidgetDecrementButton : SwfButtonSimple
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelingWidgetIncrementButton : SwfButtonSimple
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelSelectorButton : SwfButtonSimple
	{
		/// <summary>
		/// This TF field is typed DragInstruction, a movie clip rather than a text field; the text
		/// sits one level deeper, at TF.TF.
		/// </summary>
		public DragInstruction TF;		
	}
	
	/// <summary>
	/// Holds the guild logo as an icon clip layered with border and background tint nine-slices;
	/// SwfGuildCreateMenuView reaches it through DecalInfo.
	/// </summary>
	public class DecalContainer : SwfMovieClip
	{
		public LogoBorderTintNineSlice BorderTint;		
		public LogoBackgroundTintNineSlice BackgroundTint;		
		public GuildIcon Icon;		
	}
	
	public class GuildIcon : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class DragInstruction : SwfMovieClip
	{
		public DragInstructionTextField TF;		
	}
	
	public class GuildRankRadio : UserInterface.SwfRadio
	{
		public MailCheckBox CoLeader;		
		public MailCheckBox Officer;		
		public MailCheckBox Member;		
	}
	
	public class GuildTypeRadio : UserInterface.SwfRadio
	{
		public MailCheckBox Public;		
		public MailCheckBox InviteOnly;		
		public MailCheckBox Private;		
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelBase : SwfMovieClip
	{
	}
	
	/// <summary>
	/// Groups a handle (LevelSelectorAnim wrapping LevelSelectorButton), increase and reduce
	/// buttons, current and requested progress clips, a potential nine-slice, a base clip, two XP
	/// text fields and a max-level container.
	/// </summary>
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelingWidget : SwfMovieClip
	{
		/// <summary>
		/// The handle's button is reached at Handle.Btn, and its instruction text at
		/// Handle.Btn.TF.TF.
		/// </summary>
		public LevelSelectorAnim Handle;		
		/// <summary>
		/// Bounds and Requested are both typed LevelProgressRequested, so the two fields differ
		/// only by name.
		/// </summary>
		public LevelProgressRequested Bounds;		
		public XpUsedTextField XpUsedTF;		
		public XpUsedAmountTextField XpUsedAmountTF;		
		public MaxLevelTextContainer MaxLevel;		
		public LevelingWidgetIncrementButton IncreaseBtn;		
		public LevelingWidgetDecrementButton ReduceBtn;		
		public LevelProgressCurrent Current;		
		public LevelProgressRequested Requested;		
		public LevelPotentialNineSlice Potential;		
		public LevelBase Base;		
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelProgressCurrent : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelProgressRequested : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelRequirementContainer : SwfMovieClip
	{
		public LevelRequirementTextField TF;		
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelSelectorAnim : SwfMovieClip
	{
		public LevelSelectorButton Btn;		
	}
	
	/// <summary>
	/// Derives from UserInterface.SwfCheckBox and is the option type for both GuildRankRadio and
	/// GuildTypeRadio.
	/// </summary>
	public class MailCheckBox : UserInterface.SwfCheckBox
	{
		public MailCheckboxTextField TF;		
	}
	
	public class MailCheckboxTextField : SwfTextfield
	{
	}
	
	/// <summary>
	/// Holds MaxTextField and MaxLevelTextField as two separate text fields.
	/// </summary>
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class MaxLevelTextContainer : SwfMovieClip
	{
		public MaxTextField MaxTF;		
		public MaxLevelTextField LevelTF;		
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class ButtonSmallNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class ButtonSmallOnNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class DarkBackerNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class GenericGreenButtonNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class GenericGreenButtonPressedNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelPotentialNineSlice : SwfNineSlice
	{
	}
	
	public class LogoBackgroundTintNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class GuildScreenBackerNineSlice : SwfNineSlice
	{		
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LogoBackerShadowNineSlice : SwfNineSlice
	{
	}
	
	public class TextBackerNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class DragInstructionTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class LevelRequirementTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class MaxLevelTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class MaxTextField : SwfTextfield
	{
	}
	
	public class CategoryTitleTextField : SwfTextfield
	{
	}
	
	public class GuildTitleTextField : SwfTextfield
	{
	}
	
	public class SmallTitleTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class XpUsedAmountTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GuildCreateMenu.swf")]
	public class XpUsedTextField : SwfTextfield
	{
	}
	
	/// <summary>
	/// LeftArrowButton and RightArrowButton are separate classes with no fields; SelectBox uses one
	/// of each for PreviousBtn and NextBtn.
	/// </summary>
	public class LeftArrowButton : SwfButtonSimple
	{
	}
	
	public class RightArrowButton : SwfButtonSimple
	{
	}
	
	public class SelectBox : SwfMovieClip
	{
		public SelectBoxTextField TF;		
		public LeftArrowButton PreviousBtn;		
		public RightArrowButton NextBtn;		
	}
	
	public class SelectBoxTextField : SwfTextfield
	{
	}
	
}
