/*
 * Declares the display-object classes of the guild minifig sharing menu, subclassing the same Swf
 * base types and linked through public fields. SwfGuildMinifigSharingMenuView exposes only
 * YourMinifigsInfoMovieclip, which holds two SelectedMinifigView cards, two add buttons, reset
 * text fields and a backer. ListsPane separately groups the scrollable MinifigsList with the
 * filter and sort buttons. MinifigItemMovieClip gathers player name, minifig name, level, power,
 * stars and image in one clip. Several names, such as FilterRadio, GenericCheckBox and
 * CloseFilterButton, repeat from the guild management menu. Inside this namespace those
 * unqualified names resolve to the classes declared here.
 */
using UserInterface;
using SwfInterface.GuildMinifigSharing;

namespace SwfInterface.GuildMinifigSharing
{
	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class SwfGuildMinifigSharingMenuView : MenuView
	{
		public YourMinifigsInfoMovieclip YourMfsInfo;
	}

	public class AlliesLeftTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class AllyBackerNineSlice : SwfNineSlice
	{
	}

	/// <summary>
	/// Counterpart of the management menu's FilterContainer under a plural name. It holds filter
	/// and sort buttons of this namespace's DropdownFilterSmallButton type.
	/// </summary>
	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class FiltersContainer : SwfMovieClip
	{
		public DropdownFilterSmallButton FilterBtn;
		public DropdownFilterSmallButton SortBtn;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class CloseFilterButton : SwfButtonSimple
	{
		public FilterRightTextField FilterTF;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class DropdownFilterSmallButton : SwfButtonSimple
	{
		public FilterLeftShortTextField TF;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class CheckBoxOffState : SwfMovieClip
	{
		public CheckBoxTextField SortTypeTF;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class CheckBoxOnState : SwfMovieClip
	{
		public CheckBoxTextField SortTypeTF;
	}

	/// <summary>
	/// Declares the same five GenericCheckBox fields, with the same names, as the management menu's
	/// FilterRadio.
	/// </summary>
	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class FilterRadio : SwfRadio
	{
		public GenericCheckBox NumMembersCheckBox;
		public GenericCheckBox PowerCheckBox;
		public GenericCheckBox RaidPointsCheckBox;
		public GenericCheckBox RecentActivityCheckBox;
		public GenericCheckBox SuggestedCheckBox;
	}

	/// <summary>
	/// SettlerMinifigButton and YourMinifigEmptyButton below have identical fields: an
	/// AddMinifigTextField and a MinifigButtonIcons clip. YourMinifigsInfoMovieclip uses the first
	/// type for BuilderButton and the second for ExplorerButton.
	/// </summary>
	public class SettlerMinifigButton : SwfButtonSimple
	{
		public AddMinifigTextField AddTitleTF;
		public MinifigButtonIcons Icons;
	}

	public class YourMinifigEmptyButton : SwfButtonSimple
	{
		public AddMinifigTextField AddTitleTF;
		public MinifigButtonIcons Icons;
	}

	/// <summary>
	/// Shares LevelTF, LevelBacker, StarStrip, MinifigImage and Halo with MinifigItemMovieClip. The
	/// button form omits the name fields, the power tab and the card background.
	/// </summary>
	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class YourMinifigItemButton : SwfButtonSimple
	{
		public LevelTextField LevelTF;
		public LevelBacker LevelBacker;
		public StarStripMovieClip StarStrip;
		public MinifigContainerMovieClip MinifigImage;
		public Halo Halo;
	}

	/// <summary>
	/// One star slot. Its Fill child is a separate StarFillMovieClip, so a slot and its fill are
	/// two objects.
	/// </summary>
	public class StarContainerMovieClip : SwfMovieClip
	{
		public StarFillMovieClip Fill;
	}

	public class StarFillMovieClip : SwfMovieClip
	{
	}

	/// <summary>
	/// Holds exactly seven fixed slots, Star1 through Star7, with no collection. Code that touches
	/// every star has to name each field.
	/// </summary>
	public class StarStripMovieClip : SwfMovieClip
	{
		public StarContainerMovieClip Star1;
		public StarContainerMovieClip Star2;
		public StarContainerMovieClip Star3;
		public StarContainerMovieClip Star4;
		public StarContainerMovieClip Star5;
		public StarContainerMovieClip Star6;
		public StarContainerMovieClip Star7;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class CardBackgroundMovieClip : SwfMovieClip
	{
	}

	/// <summary>
	/// The fields named MinifigImage elsewhere hold this container, not the image clip itself. The
	/// image therefore sits one level deeper, at MinifigImage.Image.
	/// </summary>
	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class MinifigContainerMovieClip : SwfMovieClip
	{
		public MinifigImageMovieClip Image;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class PowerTabMovieClip : SwfMovieClip
	{
		public PowerTextField PowerTF;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class FilterOverlay : SwfMovieClip
	{
		public CloseFilterButton FilterCollapseBtn;
		public FilterRadio FilterRadio;
		public OverlayMovieclip OverlayBG;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class GenericCheckBox : SwfCheckBox
	{
		public CheckBoxOnState On;
		public CheckBoxOffState Off;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class Halo : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class LevelBacker : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class OverlayMovieclip : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class MinifigImageMovieClip : SwfMovieClip
	{
	}

	/// <summary>
	/// The builder and explorer sides run in parallel: each has a SelectedMinifigView info card and
	/// its own button. They share one title, the reset text fields and a GuildInfoBGNineSlice
	/// backer.
	/// </summary>
	public class YourMinifigsInfoMovieclip : SwfMovieClip
	{
		public SelectedMinifigView BuilderMinifigInfo;
		public SelectedMinifigView ExplorerMinifigInfo;
		public YourMinifigsTitleTextField MinifigsTitleTF;
		public ResetTitleTextField ResetTitleTF;
		public ResetTimeTextField ResetTimeTF;
		public YourMinifigEmptyButton ExplorerButton;
		public SettlerMinifigButton BuilderButton;
		public GuildInfoBGNineSlice BackerNS;
	}

	public class ItemContainerMovieClip : SwfMovieClip
	{
	}

	/// <summary>
	/// Power is reached through PowerTab.PowerTF, one level deeper than the name and level text
	/// fields.
	/// </summary>
	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class MinifigItemMovieClip : SwfMovieClip
	{
		public PlayerNameTextField PlayerNameTF;
		public MinifigNameTextField MinifigNameTF;
		public LevelTextField LevelTF;
		public PowerTabMovieClip PowerTab;
		public LevelBacker LevelBacker;
		public StarStripMovieClip StarStrip;
		public MinifigContainerMovieClip MinifigImage;
		public Halo Halo;
		public CardBackgroundMovieClip CardBackground;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class MinifigsList : SwfScrollableList
	{
	}

	public class MinifigLevelTextField : SwfTextfield
	{
	}

	public class SelectedMinifigGearRank : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class YourMfCardBackerNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class YourMfCardBackerBgNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class YourMfCardBorderNineSlice : SwfNineSlice
	{
	}

	public class GuildInfoBGNineSlice : SwfNineSlice
	{
	}

	public class AddMinifigTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class CheckBoxTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class FilterLeftShortTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class FilterRightTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class LevelTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class MinifigNameTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class PlayerNameTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class PowerTextField : SwfTextfield
	{
	}

	public class ResetTimeTextField : SwfTextfield
	{
	}

	public class ResetTitleTextField : SwfTextfield
	{
	}

	public class YourMinifigsTitleTextField : SwfTextfield
	{
	}

	public class GuildAllyTextField : SwfTextfield
	{
	}

	/// <summary>
	/// Pairs the MinifigsList scrollable list with the FiltersContainer that holds the filter and
	/// sort buttons.
	/// </summary>
	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class ListsPane : SwfMovieClip
	{
		public MinifigsList MinifigsList;
		public FiltersContainer Filters;
	}

	public class MinifigButtonIcons : SwfMovieClip
	{
	}

	public class MinifigCardBackerNineSlice : SwfNineSlice
	{
	}

	public class SelectedMinifigPowerTextField : SwfTextfield
	{
	}

	/// <summary>
	/// Stars reuse StarStripMovieClip, and the GuildAllyTextField sits one level down, at
	/// SharedInfo.GuildAllyTF. Unlike the list items, this card has no minifig image field, only an
	/// ItemContainerMovieClip named Placeholder.
	/// </summary>
	public class SelectedMinifigView : SwfMovieClip
	{
		public AlliesLeftTextField AlliesLeftTF;
		public SharingInfoContainer SharedInfo;
		public MinifigLevelTextField LevelTF;
		public SelectedMinifigPowerTextField PowerTF;
		public StarStripMovieClip Stars;
		public SelectedMinifigGearRank RankStrip;
		public MinifigCardNameTextField MinifigNameTF;
		public MinifigCardBackerNineSlice BackerNS;
		public ItemContainerMovieClip Placeholder;
	}

	public class SharingInfoContainer : SwfMovieClip
	{
		public GuildAllyTextField GuildAllyTF;
	}

	[SwfAsset("Flash/GuildMinifigSharingMenu.swf")]
	public class TextBackerNineSlice : SwfNineSlice
	{
	}

	public class MinifigCardNameTextField : SwfTextfield
	{
	}
}
