/*
 * Declares the minifig rank-up popup view and the wrapper types its fields reach: an ability
 * panel, a strip of seven stars, a stats panel, a minifig bounds clip, a yellow background and a
 * heading text field. Many types repeat the gear-up popup's class names, but they live in this
 * namespace and are distinct types. So one popup's wrappers cannot be assigned to the other
 * popup's fields. The stats panel here adds tags and flavour text to its four stat rows.
 */
using System.Drawing;
using UserInterface;
using SwfMinifigRankUp = global::SwfInterface.MinifigRankUp;
using MinifigRankUp = SwfInterface.MinifigRankUp;

namespace SwfInterface.MinifigRankUp
{
	/// <summary>
	/// The SWF path here is Flash/MinifigRankUp.swf, without the Popup suffix that the other
	/// popups' paths use.
	/// </summary>
	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class SwfMinifigRankUpPopupView : PopupView
	{
		public AbilityContainerMovieClip Ability;

		/// <summary>
		/// Stars are reached as StarStrip.Star1 to Star7, then .Fill.StarType, three levels below
		/// the view.
		/// </summary>
		public StarStripMovieClip StarStrip;

		public StatsContainerMovieClip Stats;

		public MinifigContainerMovieClip MinifigBounds;

		public OverlayBackgroundMovieClip YellowBG;

		public GearUpTextField GearUpTF;
	}


	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class abilities_btn_backer_special_ap_pressed_fpp : SwfMovieClip
	{
	}


	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class AbilityBackerNineSlice : SwfNineSlice
	{
	}


	public class AbilityBacker : SwfMovieClip
	{
	}


	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class ContinueButton : SwfButtonSimple
	{
		public ButtonTitleTextField ButtonTitleTF;
	}


	public class StarContainerMovieClip : SwfMovieClip
	{
		public StarFillMovieClip Fill;
	}

	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class AbilityBackingMovieClip : SwfMovieClip
	{
	}

	public class AbilityContainerMovieClip : SwfMovieClip
	{
		public UnlockedTitleTextField UnlockedTF;

		public AbilityNameTextField AbilityTF;

		public AbilityIconMovieClip Icon;

		public AbilityBacker IconBacker;
	}

	public class AbilityIconMovieClip : SwfMovieClip
	{
	}

	public class OverlayBackgroundMovieClip : SwfMovieClip
	{
	}

	public class MinifigContainerMovieClip : SwfMovieClip
	{
	}

	public class StarFillMovieClip : SwfMovieClip
	{
		/// <summary>
		/// Typed with the StarType clip declared at the end of this file; the field and its type
		/// share the name StarType.
		/// </summary>
		public StarType StarType;
	}

	/// <summary>
	/// Seven fixed star fields, Star1 to Star7, each a StarContainerMovieClip; showing more than
	/// seven stars needs another field.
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

	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class PowerItemMovieClip : SwfMovieClip
	{
		public StatNameTextField StatNameTF;

		public PowerCurrentTextField StatValueTF;

		public PowerIncreaseTextField StatIncreaseTF;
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

	public class StatItemMovieClip : SwfMovieClip
	{
		public StatNameTextField StatNameTF;

		public StatCurrentTextField StatValueTF;

		public StatIncreaseTextField StatIncreaseTF;

		public GreenArrow Arrow;
	}


	public class StatsContainerMovieClip : SwfMovieClip
	{
		/// <summary>
		/// TagsTF and FlavourTF are the two text fields this stats panel has beyond the gear-up
		/// popup's version.
		/// </summary>
		public TagsTextField TagsTF;

		public FlavourTextField FlavourTF;

		public TitleTextField MinifigNameTF;

		public StatItemMovieClip Stat1;

		public StatItemMovieClip Stat2;

		public StatItemMovieClip Stat3;

		public StatItemMovieClip Stat4;

		public GreyBackContainer GreyBack;
	}

	/// <summary>
	/// Wraps a single TagContainer; both classes carry the SwfAsset attribute with this popup's
	/// path.
	/// </summary>
	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class TagAnimationContainer : SwfMovieClip
	{
		public TagContainer TagContainer;
	}

	// SWF File Name : MinifigRankUp
	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class TagContainer : SwfMovieClip
	{
	}


	public class FlavourTextField : SwfTextfield
	{
	}

	public class TagsTextField : SwfTextfield
	{
	}

	public class AbilityNameTextField : SwfTextfield
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class ButtonTitleTextField : SwfTextfield
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class PowerCurrentTextField : SwfTextfield
	{
	}

	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class PowerIncreaseTextField : SwfTextfield
	{
	}

	public class UnlockedTitleTextField : SwfTextfield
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


	// SWF Asset File Name : MinifigRankUp.swf
	[UserInterface.SwfAsset("Flash/MinifigRankUp.swf")]
	public class GreenRibbonBacker : SwfMovieClip
	{
	}


	public class GreyBackContainer : SwfMovieClip
	{
		/// <summary>
		/// The nesting matches the gear-up popup: the nine-slice is reached as
		/// Stats.GreyBack.Inner.
		/// </summary>
		public GreyBackNineSlice Inner;
	}


	public class StarType : SwfMovieClip
	{
	}
}
