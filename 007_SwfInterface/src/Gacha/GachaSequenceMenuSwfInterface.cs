/*
 * Declares the element classes for the gacha sequence screen, mostly tagged with
 * GachaSequence.swf. They live in the same SwfInterface.Gacha namespace as the gacha popup
 * classes, so every class name must stay distinct across both sets. The menu view holds a skip
 * container and a gesture container. ShardSequenceContainer gathers the swipe animations, the
 * shard graphic and image, the progress bar, text fields, a panel background and a description
 * container. Several classes here, such as GestureContainerMC, SkipButton and SkipBGNineSlice,
 * carry no SwfAsset attribute.
 */
using Common;


namespace SwfInterface.Gacha
{
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class GachaSequenceMenuView : UserInterface.MenuView
	{
		public SkipButtonContainer SkipContainer;		
		/// <summary>
		/// GestureContainerMC is also the type of ShardSequenceContainer.GestureContainer, so a
		/// change to that class affects both places.
		/// </summary>
		public GestureContainerMC GestureContainer;		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ClosestPointMC : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class CoinTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardItemDescriptionTextField : SwfTextfield
	{
	}
	
	/// <summary>
	/// Has no SwfAsset attribute, unlike most classes in this file, though two containers hold
	/// fields of this type.
	/// </summary>
	public class GestureContainerMC : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class DebugReplayButton : SwfButtonSimple
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ItemModule : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class LegendaryShards : SwfMovieClip
	{
		/// <summary>
		/// LegendaryShards reaches its image container only through this field;
		/// LegendaryShardImageContainer itself declares no children.
		/// </summary>
		public LegendaryShardImageContainer Shards;		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class LegendaryShardImageContainer : SwfMovieClip
	{
	}
	
	/// <summary>
	/// Declared without a SwfAsset attribute, like SkipButtonContainer that holds it, while the
	/// other nine-slice classes in this file carry one.
	/// </summary>
	public class SkipBGNineSlice : SwfNineSlice
	{		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class UIBackerNineSlice : SwfNineSlice
	{		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ProgressTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ProgressPip : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardGraphic : SwfMovieClip
	{
		public ShardGraphicTileImage Image;		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardProgressBar : UserInterface.SwfDelayedProgressBar
	{
		/// <summary>
		/// The three nine-slice fields each use a distinct class, so a change to
		/// ProgressBarNineSlice reaches FillBG only, not ReadyBar or bg.
		/// </summary>
		public ProgressTextField TF;		
		public ProgressBarReadyNineSlice ReadyBar;		
		public ProgressBarNineSlice FillBG;		
		public ProgressBarBGNineSlice bg;		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardSequenceContainer : SwfMovieClip
	{
		public ShardAnimationSwipe2 ShardSwipe2;		
		public ShardAnimationSwipe1 ShardSwipe1;		
		public ShardGraphic ShardGraphic;		
		/// <summary>
		/// ShardImage is the FX wrapper; the placeholder clip for the image sits one level further
		/// in, at ShardImage.Image.
		/// </summary>
		public LargeShardImageFX ShardImage;		
		public ShardProgressBar ProgressBar;		
		public ShardItemNameTextField ItemNameTF;		
		public UIBackerNineSlice ProgressPanelBackground;		
		public ShardAmountTextField BigAmountTF;		
		/// <summary>
		/// The description text is reached through DescriptionContainer.DescriptionTF rather than
		/// held directly, unlike ItemNameTF and BigAmountTF.
		/// </summary>
		public ShardItemDescriptionContainer DescriptionContainer;		
		public GestureContainerMC GestureContainer;		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardAnimationSwipe1 : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardAnimationSwipe2 : SwfMovieClip
	{
	}
	
	public class SkipButton : SwfButtonSimple
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ProgressBarNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ProgressBarBGNineSlice : SwfNineSlice
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ProgressBarReadyNineSlice : SwfNineSlice
	{		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class TutorialTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class TutorialWidget : SwfMovieClip
	{
		public TutorialTextField TF;		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class GachaBagMC : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardImageFX : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class LargeShardImageFX : SwfMovieClip
	{
		public LargeShardImagePlaceholder Image;		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardGraphicTileImage : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class LargeShardImagePlaceholder : SwfMovieClip
	{
	}
	
	/// <summary>
	/// Pairs the skip button with its nine-slice background; GachaSequenceMenuView reaches both
	/// through its SkipContainer field.
	/// </summary>
	public class SkipButtonContainer : SwfMovieClip
	{
		public SkipBGNineSlice SkipBG;		
		public SkipButton SkipBtn;		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class TestPosMC : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class TestPosEndMC : SwfMovieClip
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardAmountTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardItemNameTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardRarityTextField : SwfTextfield
	{
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class ShardItemDescriptionContainer : SwfMovieClip
	{
		public ShardItemDescriptionTextField DescriptionTF;		
	}
	
	[UserInterface.SwfAsset("Flash/GachaSequence.swf")]
	public class XTextField : SwfTextfield
	{
	}
	
}
