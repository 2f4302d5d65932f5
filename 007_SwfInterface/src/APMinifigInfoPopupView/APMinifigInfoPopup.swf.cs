/*
 * Declares the C# types for a popup showing one minifig's details: a root PopupView whose public
 * fields are typed by the clip, text field, nine-slice, scroll bar and list classes declared
 * below. Those classes nest, so the root reaches deeper parts through chained fields such as
 * MinifigCard.Stars.Star1.Fill. No type declares a method, so all behavior comes from the
 * UserInterface base classes. Some types carry a SwfAsset attribute with the same swf path and
 * others carry none.
 */
using System.Collections;
using UserInterface;
namespace SwfInterface.APMinifigInfoPopupView 
{
	/// <summary>
	/// Every other part of the popup's tree is reachable from this root view, either directly or
	/// through nested fields.
	/// </summary>
	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class SwfAPMinifigInfoPopupView:PopupView
	{
		
				/// <summary>
				/// The title, tags, ability and no-effects text fields, the ability bar, the
				/// cooldown icon, the card and the close button all hang directly off the popup.
				/// </summary>
				public TitleTextField TitleTF;
		public StatusEffectsTitleTextField StatusEffectsTitleTF;
		public DescriptionPanelTagsTextField TagsTF;
		public AbilityBar Abilities;
		public CooldownIcon Cooldown;
		public AbilityTextField AbilityTitleTF;
		public AbilityTypeTextField AbilityTypeTF;
		public NoStatusEffectsTextField NoEffectsTF;
		public MinifigCardMovieClip MinifigCard;
		public CloseButton CloseBtn;
		/// <summary>
		/// Status effects and ability descriptions each get a scroll bar and a list. The two scroll
		/// bar types have identical BG and Bar fields but remain separate classes.
		/// </summary>
		public StatusEffectsScrollBar StatusEffectsScrollBar;
		public AbilityDescriptionScrollBar AbilityDescriptionScrollBar;
		public AbilityDescriptionList AbilityDescriptionList;
		public StatusEffectsList StatusEffectsList;
		}

	/// <summary>
	/// Empty subclass of SwfRadio. The ability bar holds one, so any radio-group behavior comes
	/// from the base class.
	/// </summary>
	public class AbilitiesRadio : UserInterface.SwfRadio
	{
		}

	/// <summary>
	/// Groups the ability selector: a nine-slice background, the radio and a bounds clip.
	/// </summary>
	public class AbilityBar : SwfMovieClip
	{
		
				public AbilityBGNineSlice BG;
		public AbilitiesRadio AbilitiesRadio;
		public BoundsClip Bounds;
	}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityBG:SwfMovieClip
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityBG_Highlight:SwfMovieClip
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityBG_Pressed:SwfMovieClip
	{
		}
	
	/// <summary>
	/// Check box built from three parts: a level badge holding a small rank text field, an on-state
	/// clip and an off-state button. Both states wrap an AbilityClip.
	/// </summary>
	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityCheckBox : UserInterface.SwfCheckBox
	{
		
				public SwfInterface.APMinifigInfoPopupView.AbilityLevelContainer Level;
		public SwfInterface.APMinifigInfoPopupView.AbilityOn On;
		public SwfInterface.APMinifigInfoPopupView.AbilityOffButton Off;
	}

	/// <summary>
	/// Holds only a placeholder clip. Both the on and off states of an ability check box use this
	/// type for their Item field.
	/// </summary>
	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityClip:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.AbilityPlaceholder Placeholder;
	}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityLevelContainer:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.AbilityRankSmallTextField LevelTF;
	}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityPlaceholder:SwfMovieClip
	{
		}
	
	public class BoundsClip:SwfMovieClip
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class BuffIconPlaceholder:SwfMovieClip
	{
		}

	/// <summary>
	/// The off state is a simple button rather than a movie clip. It pairs its item clip with a
	/// normal and a pressed background.
	/// </summary>
	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityOffButton:SwfButtonSimple
	{
		
				public SwfInterface.APMinifigInfoPopupView.AbilityClip Item;
		public SwfInterface.APMinifigInfoPopupView.AbilityBG BG;
		public SwfInterface.APMinifigInfoPopupView.AbilityBG_Pressed BG_Pressed;
	}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityOn:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.AbilityClip Item;
		public SwfInterface.APMinifigInfoPopupView.AbilityBG_Highlight BG_Pressed;
	}

	public class CloseButton:SwfButtonSimple
	{
		}

	public class MinifigContainerMovieClip:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.MinifigImageMovieClip Image;
	}

	/// <summary>
	/// Duration and stack containers each pair an amount text field with the same nine-slice backer
	/// type. The duration one adds a turns field and the stack one adds a multiplier field.
	/// </summary>
	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class DurationContainer:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.BuffStackAmountTextField AmountTF;
		public SwfInterface.APMinifigInfoPopupView.BuffTurnsTextField TurnsTF;
		public SwfInterface.APMinifigInfoPopupView.BuffModBackerNineSlice Backer;
	}

	public class GearRanks:SwfMovieClip
	{
		}

	public class LevelBacker:SwfMovieClip
	{
		}

	public class MinifigImageMovieClip:SwfMovieClip
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class StackContainer:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.BuffStackMultiplierTextField MultiplierTF;
		public SwfInterface.APMinifigInfoPopupView.BuffStackAmountTextField AmountTF;
		public SwfInterface.APMinifigInfoPopupView.BuffModBackerNineSlice Backer;
	}

	/// <summary>
	/// The cooldown display is a clip with a single count text field.
	/// </summary>
	public class CooldownIcon:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.AbilityCooldownCountTextField CountTF;
		}

	/// <summary>
	/// One status-effect row: stack and duration containers, a title and a message text field, and
	/// an icon placeholder.
	/// </summary>
	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class BuffItemMovieClip:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.StackContainer Stack;
		public SwfInterface.APMinifigInfoPopupView.DurationContainer Duration;
		public SwfInterface.APMinifigInfoPopupView.ModifierTitleTextField TitleTF;
		public SwfInterface.APMinifigInfoPopupView.MainTextField MessageTF;
		public SwfInterface.APMinifigInfoPopupView.BuffIconPlaceholder Icon;
	}

	/// <summary>
	/// Both lists are empty SwfScrollableList subclasses. The popup holds one of each, so scrolling
	/// behavior comes from the base class.
	/// </summary>
	public class AbilityDescriptionList:SwfScrollableList
	{
		}

	public class StatusEffectsList:SwfScrollableList
	{
		}

	public class AbilityDescriptionScrollBar:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.ScrollbarBG BG;
		public SwfInterface.APMinifigInfoPopupView.ScrollbarNineSlice Bar;
		}

	public class StatusEffectsScrollBar:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.ScrollbarBG BG;
		public SwfInterface.APMinifigInfoPopupView.ScrollbarNineSlice Bar;
		}

	public class ScrollbarBG:SwfMovieClip
	{
		}

	/// <summary>
	/// Card summary: level and power text, a level backer, a star strip, a gear rank clip, and a
	/// container whose Image field holds the minifig picture clip.
	/// </summary>
	public class MinifigCardMovieClip:SwfMovieClip
	{
		
				public SwfInterface.APMinifigInfoPopupView.LevelTextField LevelTF;
		public SwfInterface.APMinifigInfoPopupView.PowerTextField PowerTF;
		public SwfInterface.APMinifigInfoPopupView.LevelBacker LevelBacker;
		public SwfInterface.APMinifigInfoPopupView.StarStrip Stars;
		public SwfInterface.APMinifigInfoPopupView.GearRanks GearRank;
		public SwfInterface.APMinifigInfoPopupView.MinifigContainerMovieClip Minifig;
	}
	/// <summary>
	/// The nine-slice types declare nothing of their own, and only some of them carry the asset
	/// attribute.
	/// </summary>
	public class AbilityBGNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityBorderNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class BuffModBackerNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class ContentsBackerNineSlice:SwfNineSlice
	{
		}
	
	public class ScrollbarNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class SubtitleBackerNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class UltimateBGNineSlice:SwfNineSlice
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class UltimateBGPressedNineSlice:SwfNineSlice
	{
	}

	public class StarContainer : SwfMovieClip
	{
		
				public StarFillContainer Fill;
		}

	public class StarFillContainer : SwfMovieClip
	{
		}

	/// <summary>
	/// The seven stars are separate fields, Star1 to Star7, rather than a collection, so code that
	/// walks them must name each one. Each star exposes a Fill clip.
	/// </summary>
	public class StarStrip : SwfMovieClip
	{
		
				public StarContainer Star1;
		public StarContainer Star2;
		public StarContainer Star3;
		public StarContainer Star4;
		public StarContainer Star5;
		public StarContainer Star6;
		public StarContainer Star7;
		}
	/// <summary>
	/// Every text field type here is an empty SwfTextfield subclass. They differ only by type name
	/// and by whether they carry the asset attribute.
	/// </summary>
	public class AbilityTextField:SwfTextfield
	{
		}

	public class AbilityCooldownCountTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityDescriptionTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class AbilityRankSmallTextField:SwfTextfield
	{
		}

	public class AbilityTypeTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class BuffStackAmountTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class BuffStackMultiplierTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class BuffTurnsTextField:SwfTextfield
	{
		}

	public class DescriptionPanelTagsTextField:SwfTextfield
	{
		}

	public class LevelTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class MainTextField:SwfTextfield
	{
		}

	[SwfAsset("Flash/APMinifigInfoPopup.swf")]
	public class ModifierTitleTextField:SwfTextfield
	{
		}

	public class NoStatusEffectsTextField:SwfTextfield
	{
		}

	public class PowerTextField:SwfTextfield
	{
		}

	public class StatusEffectsTitleTextField:SwfTextfield
	{
		}

	public class TitleTextField:SwfTextfield
	{
	}
}
