/*
 * Declares the minifig gear-up popup view and the wrapper tree behind its fields: a gear panel
 * with title and score, a gear-up heading, a stats panel, an ability panel, a minifig bounds clip
 * and a yellow background. The stats panel holds four identical stat rows, each with name, current
 * value and increase text plus a green arrow. The ability panel holds an unlocked title, an
 * ability name, an icon and an icon backer. Classes for ability sliders, ribbons, power rows and
 * green button backgrounds are declared alongside, many of them carrying the SwfAsset attribute
 * with the popup's path.
 */
using System.Drawing;
using UserInterface;
using SwfMinifigGearUp = global::SwfInterface.MinifigGearUp;

namespace SwfInterface.MinifigGearUp
{
	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class SwfMinifigGearUpPopupView : PopupView
	{
		public GearContainer GearContainer;

		public GearUpTextField GearUpTF;

		public StatsContainerMovieClip Stats;

		public AbilityContainerMovieClip Ability;

		/// <summary>
		/// This field is named MinifigBounds but is typed MinifigContainerMovieClip, an empty clip
		/// wrapper.
		/// </summary>
		public MinifigContainerMovieClip MinifigBounds;

		public OverlayBackgroundMovieClip YellowBG;
	}


	// SWF File Name : MinifigGearUpPopup
	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class AbilityBackerNineSlice : SwfNineSlice
	{
	}


	public class AbilityBacker : SwfMovieClip
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class AbilityContainer : SwfMovieClip
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class AbilityIconContainer : SwfMovieClip
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class AbilityPanelContainer : SwfMovieClip
	{
	}

	/// <summary>
	/// Groups ribbon text, a ribbon clip, ability text, an icon and a backer panel. Every type
	/// these fields use also carries the SwfAsset attribute with this popup's path.
	/// </summary>
	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class AbilitySliderContainer : SwfMovieClip
	{
		public RibbonTextField RibbonTF;

		public RibbonContainer Ribbon;

		public AbilityTextField TF;

		public AbilityIconContainer Icon;

		public AbilityPanelContainer Backer;
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class AbilityTextField : SwfTextfield
	{
	}


	public class OverlayBackgroundMovieClip : SwfMovieClip
	{
	}


	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class ContinueButton : SwfButtonSimple
	{
		/// <summary>
		/// The continue button's label is typed ButtonTitleTextField, not a ButtonTextField as in
		/// the other popups.
		/// </summary>
		public ButtonTitleTextField ButtonTitleTF;
	}


	public class MinifigContainerMovieClip : SwfMovieClip
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class AbilityBackingMovieClip : SwfMovieClip
	{
	}

	public class AbilityContainerMovieClip : SwfMovieClip
	{
		public UnlockedTitleTextField UnlockedTF;

		public AbilityNameTextField AbilityTF;

		public AbilityIconMovieClip Icon;

		/// <summary>
		/// The icon backer is typed AbilityBacker, a plain clip, not the AbilityBackerNineSlice
		/// declared above.
		/// </summary>
		public AbilityBacker IconBacker;
	}

	public class AbilityIconMovieClip : SwfMovieClip
	{
	}

	public class GearScoreTextField : SwfTextfield
	{
	}

	public class GearTitleTextField : SwfTextfield
	{
	}

	public class GearUpTextField : SwfTextfield
	{
	}

	public class GreenArrow : SwfMovieClip
	{
	}

	public class GreyBackNineSlice : SwfNineSlice
	{
	}


	// SWF Asset File Name : MinifigGearUpPopup.swf
	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class ButtonGreenNineSlice : SwfNineSlice
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class ButtonGreenPressNineSlice : SwfNineSlice
	{
	}


	/// <summary>
	/// This class has the same three text slots as StatItemMovieClip but uses the Power text field
	/// types and has no arrow. It and its two value field types carry the SwfAsset attribute, while
	/// StatNameTextField does not.
	/// </summary>
	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class PowerItemMovieClip : SwfMovieClip
	{
		public StatNameTextField StatNameTF;

		public PowerCurrentTextField StatValueTF;

		public PowerIncreaseTextField StatIncreaseTF;
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class RibbonContainer : SwfMovieClip
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class RibbonTextField : SwfTextfield
	{
	}

	/// <summary>
	/// One stat row; StatsContainerMovieClip holds four of these as Stat1 to Stat4.
	/// </summary>
	public class StatItemMovieClip : SwfMovieClip
	{
		public StatNameTextField StatNameTF;

		public StatCurrentTextField StatValueTF;

		public StatIncreaseTextField StatIncreaseTF;

		public GreenArrow Arrow;
	}


	/// <summary>
	/// Stat1 through Stat4 are separate fixed fields rather than a collection, so code that walks
	/// the rows must name each one, and adding a fifth row needs a new field. MinifigNameTF uses
	/// this namespace's TitleTextField.
	/// </summary>
	public class StatsContainerMovieClip : SwfMovieClip
	{
		public TitleTextField MinifigNameTF;

		public StatItemMovieClip Stat1;

		public StatItemMovieClip Stat2;

		public StatItemMovieClip Stat3;

		public StatItemMovieClip Stat4;

		/// <summary>
		/// The grey backing is two levels deep: the nine-slice itself is reached as
		/// Stats.GreyBack.Inner.
		/// </summary>
		public GreyBackContainer GreyBack;
	}


	public class AbilityNameTextField : SwfTextfield
	{
	}

	public class UnlockedTitleTextField : SwfTextfield
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class ButtonTitleTextField : SwfTextfield
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class PowerCurrentTextField : SwfTextfield
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class PowerIncreaseTextField : SwfTextfield
	{
	}

	public class StatCurrentTextField : SwfTextfield
	{
	}

	public class StatIncreaseTextField : SwfTextfield
	{
	}

	public class StatNameTextField : SwfTextfield
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}


	public class GearContainer : SwfMovieClip
	{
		public GearTitleTextField TF;

		/// <summary>
		/// The gear score text sits one level further down, reached from the view as
		/// GearContainer.LevelContainer.TF.
		/// </summary>
		public GearLevelContainer LevelContainer;
	}

	public class GearLevelContainer : SwfMovieClip
	{
		public GearScoreTextField TF;
	}


	// SWF Asset File Name : MinifigGearUpPopup.swf
	[UserInterface.SwfAsset("Flash/MinifigGearUpPopup.swf")]
	public class GreenRibbonBacker : SwfMovieClip
	{
	}


	public class GreyBackContainer : SwfMovieClip
	{
		public GreyBackNineSlice Inner;
	}
}
