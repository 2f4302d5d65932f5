/*
 * Declares the gacha odds info popup as nested classes that only declare fields. The root view
 * holds close and confirm buttons, a title, a scroll bar, a GachaList and a background. A row is
 * described by GachaItem, which nests a header, a reward container and a DropRateBubble. That
 * bubble's DropChanceList is paired with DropChanceItem entries, each with an amount and a percent
 * field. The list types derive from SwfScrollableList and declare no fields, so no code in this
 * file links them to GachaItem or DropChanceItem.
 */
using UserInterface;

namespace SwfInterface.GachaOddsInfoPopup
{
	[SwfAsset("Flash/GachaOddsInfoPopup.swf")] 
	public class SwfGachaOddsInfoPopupView : PopupView
	{
		public ConfirmButton Btn;
		public CloseButton CloseBtn;
		public TitleTextField TitleTF;
		/// <summary>
		/// ListScrollBar is a plain movie clip and not a scrollable list, so it exposes no child
		/// fields.
		/// </summary>
		public GachaScrollBar ListScrollBar;
		public GachaList GachaList;
		public BGNineSlice BG;
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class BoundsDropRateBubble : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class BoundsRow : SwfMovieClip
	{
	}

	public class CloseButton : SwfButtonSimple
	{
	}

	public class ConfirmButton : SwfButtonSimple
	{
		public AutoButtonTextField TF;
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class CollectiblePlaceholder : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class DropRateArrow : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class DropRateBubble : SwfMovieClip
	{
		public BubbleTitleTitleTextField TitleTF;
		public DropChanceList List;
		/// <summary>
		/// Arrow, Backer and Bounds sit beside List inside the bubble. This Bounds uses
		/// BoundsDropRateBubble, a different type from the BoundsRow that GachaItem uses.
		/// </summary>
		public DropRateArrow Arrow;
		public DropRateBubbleNineSlice Backer;
		public BoundsDropRateBubble Bounds;
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class LargeSelectedCircle : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class DropChanceItem : SwfMovieClip
	{
		public ChanceAmountTextField AmountTF;
		public ChancePercentTextField PercentTF;
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class DropChanceList : SwfScrollableList
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class GachaItem : SwfMovieClip
	{
		public DescriptionTextField DescriptionTF;
		public SubtitleBacker Header;
		/// <summary>
		/// Rewards reaches its icons only through RewardListContainer.RewardList. The Rewards class
		/// declares no children, so nothing here ties RewardItem to it.
		/// </summary>
		public RewardListContainer Rewards;
		public DropRateBubble Bubble;
		public BoundsRow Bounds;
	}

	public class GachaList : SwfScrollableList
	{
	}

	public class GachaScrollBar : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class RewardItem : SwfMovieClip
	{
		/// <summary>
		/// Each reward keeps its icon placeholder and its selection circle as separate children, so
		/// the selection display is held apart from the icon.
		/// </summary>
		public CollectiblePlaceholder Icon;
		public LargeSelectedCircle Selected;
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class Rewards : SwfMovieClip
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class RewardListContainer : SwfMovieClip
	{
		public Rewards RewardList;
	}

	/// <summary>
	/// AmountBackerNineSlice and AmountTextField carry the SwfAsset path, but no field in this file
	/// uses them.
	/// </summary>
	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class AmountBackerNineSlice : SwfNineSlice
	{
	}

	public class BGNineSlice : SwfNineSlice
	{
		
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class DropRateBubbleNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class GreenBGOffNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class GreenBGOnNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class LockedBtnNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class SubtitleBackerNineSlice : SwfNineSlice
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class SubtitleBacker : SwfMovieClip
	{
		public HeaderTitleTextField TF;
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class AmountTextField : SwfTextfield
	{
	}

	public class AutoButtonTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class BubbleTitleTitleTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class ChanceAmountTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class ChancePercentTextField : SwfTextfield
	{
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class DescriptionTextField : SwfTextfield
	{
		
	}

	[SwfAsset("Flash/GachaOddsInfoPopup.swf")]
	public class HeaderTitleTextField : SwfTextfield
	{
	}

	public class TitleTextField : SwfTextfield
	{
	}
}
