/*
 * Extends the engine scrolling list with padding, item alignment, plain or edge-fading masks, and
 * timed auto-scrolling. Width, Height and the padding setter all work through OuterBounds.
 * InnerBounds is derived from OuterBounds either by padding or by UpdateAlignment, which runs at
 * construction, on each ValueChange and whenever an alignment type is set. Auto-scroll drives a
 * private timer that shifts Position on each tick and switches itself off at the end of travel or
 * when the list leaves the stage. Both AddMask and AddGradientMask add their mask as a Sprite
 * child named "mask" at index 0 and assign it to the holder's Mask.
 */
using System;
using System.Linq;
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;

namespace UserInterface
{
	public class CSScrollEventArgs : EventArgs
	{
		public float Percent;
		
		public CSScrollEventArgs(CSScrollableList list)
		{
			// Percent is the list's PositionRatio clamped to the range 0 to 1.
			Percent = GameMath.Clamp01(list.PositionRatio);
		}
	}

	/// <summary>
	/// A default-constructed padding is zero on all sides, and the two-value constructor takes the
	/// horizontal value first.
	/// </summary>
	public struct ListPadding
	{
		public float Top, Bottom, Left, Right;
		public ListPadding(float padding)
		{
			Right = Left = Bottom = Top = padding;
		}
		
		public ListPadding(float horizontal, float vertical)
		{
			Bottom = Top = vertical;
			Right = Left = horizontal;
		}
		
		public ListPadding(float top, float bottom, float left, float right)
		{
			Top = top;
			Bottom = bottom;
			Left = left;
			Right = right;
		}
	}

	public class CSScrollableList : ScrollingList
	{
		public delegate void ScrollDelegate(object sender, CSScrollEventArgs e);

		public event System.EventHandler OnItemCountChanged;
		
		private ListPadding mPadding = new ListPadding();
		public ListPadding ListPadding
		{
			get
			{
				return mPadding;
			}
			
			set
			{
				// InnerBounds is computed once here from the current OuterBounds, so set the
				// bounds first. Outer (0,0,300,200) with padding 10 on every side gives inner
				// (10,10,280,180). Any later alignment other than None replaces it.
				mPadding = value;

				var innerBounds = new Rectangle()
				{
					X = OuterBounds.X + mPadding.Left,
					Y = OuterBounds.Y + mPadding.Top,
					Height = OuterBounds.Height - mPadding.Top - mPadding.Bottom,
					Width = OuterBounds.Width - mPadding.Left - mPadding.Right,
				};
				
				InnerBounds = innerBounds;
			}
		}

		private bool mAutoScroll;
		public bool AutoScroll
		{
			get { return mAutoScroll; }
			set
			{
				// Assigning the same value returns early, so enabling twice does not restart the
				// timer.
				if (value == mAutoScroll) { return; }

				mAutoScroll = value;
				if (mAutoScroll) {
					mScrollTimer.Restart();
				} else {
					mScrollTimer.Stop();
				}
			}
		}

		public ListScrollingDirection ScrollDirection { get; set; } = ListScrollingDirection.Forward;
		/// <summary>
		/// The per-tick step is this value divided by the tick interval in integer math: 100 / 33
		/// gives 3 pixels, and the step is never less than 1.
		/// </summary>
		public int MoveDistancePx { get; set; } = 100;
		public ListOrientation Orientation { get; private set; } //!< The orientation of the layout attached to this list.
		
		private const int kTimerInterval = 33;
		/// <summary>
		/// Alpha of the gradient mask's two end stops, set by SetGradientOpacity, with zero alpha
		/// by default.
		/// </summary>
		private Color32 mTransparent = new Color32(0,0,0,0);
		private ListItemHAlignment mHAlignment = ListItemHAlignment.None;
		private ListItemVAlignment mVAlignment = ListItemVAlignment.None;
		private Timer mScrollTimer = new Timer(kTimerInterval);

		/// <summary>
		/// Creates a new scrollable list.
		/// </summary>
		/// <remarks>This constructor is heavily deprecated.
		/// Use the other more explicit ctor instead.</remarks>
		/// <param name="itemType">Item type. Type inheriting from <see cref="UIComponent"/>.</param>
		/// <param name="bounds">Viewport bounds.</param>
		/// <param name="strategy">Scrolling strategy. Vertical/Forward or Horizontal/Reverse only.</param>
		/// <param name="increments">Row count or column count.</param>
		[Obsolete("Use the other constructor instead.")]
		public CSScrollableList(Type itemType, Rectangle bounds, ListStrategies strategy, int increments = 1) : base(itemType)
		{
			var gridLayout = new GridLayout();
			// Each handled strategy sets a grid orientation and a cell fraction of 1/increments,
			// so increments of 4 gives 0.25. Any other strategy keeps the grid's defaults.
			switch (strategy)
			{
				case ListStrategies.MultiRowHorizontalForward:
					gridLayout.Orientation = GridLayout.GridLayoutOrientation.horizontal;
					gridLayout.CellHeight = 1f / increments;
					break;
				case ListStrategies.SingleRowVerticalForward:
					gridLayout.Orientation = GridLayout.GridLayoutOrientation.horizontal;
					gridLayout.CellHeight = 1f / increments;
					break;
				case ListStrategies.SingleRowHorizontalReverse:
					gridLayout.Orientation = GridLayout.GridLayoutOrientation.vertical;
					gridLayout.CellWidth = 1f / increments;
					break;
			}

			Snap = true;
			AutoScrollDuration = 500f;
			Layout = gridLayout;
			OuterBounds = bounds;
			Orientation = DeriveOrientation(Layout);

			// Re-aligns on every value change, and once immediately for the initial state.
			ValueChange += (x, y) => UpdateAlignment();
			UpdateAlignment();
		}

		public CSScrollableList(Type itemType, UILayout layout, Rectangle bounds) : base(itemType)
		{
			Snap = true;
			AutoScrollDuration = 500;
			Layout = layout;
			OuterBounds = bounds;
			Orientation = DeriveOrientation(Layout);
			
			ValueChange += (x, y) => UpdateAlignment();
			UpdateAlignment();
		}

		public override float Width
		{
			get
			{
				return OuterBounds.Width;
			}

			set
			{
				OuterBounds = new Rectangle(OuterBounds.X, OuterBounds.Y, value, OuterBounds.Height);
			}
		}

		public override float Height
		{
			get
			{
				return OuterBounds.Height;
			}

			set
			{
				OuterBounds = new Rectangle(OuterBounds.X, OuterBounds.Y, OuterBounds.Width, value);
			}
		}

		public int ItemCount
		{
			get
			{
				return this.itemCount;
			}

		    set
		    {
				this.itemCount = value;
				// Selection is cleared on every assignment, even when the count is unchanged.
				// OnItemCountChanged listeners run only after the base has handled the new count.
				this.selectedIndexes.Clear();

				base.OnItemCountSet();
			    
				if (OnItemCountChanged != null) {
					OnItemCountChanged(this, new EventArgs());
				}

				TriggerChange(Value, 0, true);
			}
		}

		public ListItemHAlignment HAlignmentType
		{
			get { return mHAlignment; }
			set
			{
				mHAlignment = value;
				UpdateAlignment();
			}
		}

		public ListItemVAlignment VAlignmentType
		{
			get { return mVAlignment; }
			set
			{
				mVAlignment = value;
				UpdateAlignment();
			}
		}

		/// <summary>
		/// Applies to the holder and, if one exists, to the child named mask.
		/// </summary>
		public void SetCacheAsBitMap(bool value)
		{
			holder.CacheAsBitmap = value;
			var mask = GetMask();
			if (mask != null) mask.CacheAsBitmap = value;
		}

		public bool GetCacheAsBitmap() { return holder.CacheAsBitmap; }

		/// <summary>
		/// Finds only a Sprite child named "mask". The object given to AddMask(DisplayObject) is
		/// not added as a child there, so it is found only if the caller adds it that way.
		/// </summary>
		public Sprite GetMask() {
			return GetChildByName("mask") as Sprite;
		}
		/// <summary>
		/// Stops at 0, 5, 95 and 100 percent: the edges are transparent and fade to black across
		/// the first and last 5 percent.
		/// </summary>
		public void AddGradientMask() { AddGradientMask(0, .05f, .95f, 1); }
		
		public void SetGradientOpacity(float opacityPercent)
		{
			// Affects only masks built afterwards. An input of 0.5 gives alpha 127 after
			// truncation.
			mTransparent.A = (byte) (GameMath.Clamp(opacityPercent, 0, 1) * 255);
		}
		
		public void AddGradientMask(params float[] ratios)
		{
			// At least three stops are needed, because the first and last are always set to the
			// transparent colour.
			if (ratios.Length <= 2) {
				LogUtils.Error("Received less than 2 percentage ratios. This won't work properly and will just be transparent throughout. Please specify at least 3 values.");
				return;
			}
				
			var colours = new Color32[ratios.Length];
			
			for (int i = 0; i < ratios.Length; i++) colours[i] = Color32.Black;
			colours[0] = mTransparent;
			colours[colours.Length-1] = mTransparent;
			
			RemoveMask();
			
			var mask = new Sprite() { Name = "mask" };
			var rect = OuterBounds;
			var matrix = Matrix.Identity;
			
			// For vertical lists the gradient gets a quarter-turn rotation with the width and
			// height ratios swapped in the scale, so the fade runs along the height.
			if (Orientation == ListOrientation.Vertical) {
				matrix = Matrix.ScaleRotationMatrix(new Vector3(rect.Height / rect.Width, 1, rect.Width / rect.Height), new Vector3((float)(System.Math.PI / 2), 0, 0));
			}

			mask.Graphics.BeginGradientFill(GradientType.Linear, colours, ratios, rect, matrix);
			mask.Graphics.DrawRect(rect);
			mask.Graphics.EndFill();
			
			AddChildAt(mask, 0);
			
			// Bitmap caching is turned on unless DLCProfile equals that profile string.
			holder.CacheAsBitmap = UIConfig.DLCProfile != "lowend_1gb";
			mask.CacheAsBitmap = UIConfig.DLCProfile != "lowend_1gb";
			
			holder.Mask = mask;
		}

		public void AddMask()
		{
			RemoveMask();
			
			var mask = new Sprite() { Name = "mask" };
			mask.Graphics.BeginFill(0x00FFFF);
			mask.Graphics.DrawRect(OuterBounds);
			mask.Graphics.EndFill();
			
			AddChildAt(mask, 0);
			
			holder.Mask = mask;
		}

		public void AddMask(DisplayObject mask)
		{
			RemoveMask();
			
			holder.CacheAsBitmap = UIConfig.DLCProfile != "lowend_1gb";
			mask.CacheAsBitmap = UIConfig.DLCProfile != "lowend_1gb";
			
			holder.Mask = mask;
		}
		
		public void RemoveMask()
		{
			var MaskSprite = GetMask();
			RemoveChild(MaskSprite);
			
			// The found mask is disposed only when one exists.
			if ( MaskSprite == null ) return ;
			MaskSprite.Dispose();
		}

		protected override void Init()
		{
			base.Init();
			
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
			
			SetupAutoScroller();
		}

		/// <summary>
		/// Local bounds are the viewport rectangle, regardless of item content.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return OuterBounds;
		}

		void SetupAutoScroller()
		{
			mScrollTimer.Tick += OnScrollTick;
		}

		void OnScrollTick(object sender, EventArgs e)
		{
			// Reaching the end turns auto-scroll off, but this tick still applies its step.
			// Forward lowers Position and Backward raises it.
			if ((ScrollDirection == ListScrollingDirection.Backward && PositionRatio == 0)
				|| (ScrollDirection == ListScrollingDirection.Forward && PositionRatio == 1)) {
				AutoScroll = false;
			}

			int increment = GameMath.Max(1, MoveDistancePx/kTimerInterval);

			if (ScrollDirection == ListScrollingDirection.Forward) {
				Position -= increment;	
			} else {
				Position += increment;
			}
		}

		void UpdateAlignment(object sender = null, EventArgs e = null)
		{
            // Overflow compares the summed item widths against InnerBounds.Width in either
            // orientation. Three items of 80 give 240 against 300, floor -60, so alignment goes
            // ahead. No items, or a positive overflow, leave InnerBounds untouched.
            float totalWidth = GetDisplayedItems().Sum(item => item.Width);
			double overflow = Math.Floor(totalWidth - InnerBounds.Width);

			if (GetDisplayedItems().Length == 0 || overflow > 0) {
				return;
			}

			if (Orientation == ListOrientation.Horizontal) {
				switch (mHAlignment) {
					case ListItemHAlignment.Left:
						InnerBounds = OuterBounds;
						break;
					case ListItemHAlignment.Center:
						InnerBounds = GetHorizontalCenteredBounds();
						break;
					case ListItemHAlignment.Right:
						InnerBounds = GetHorizontalRightAlignedBounds();
						break;
					// None leaves InnerBounds alone and skips OnItemCountSet, while unhandled
					// values are logged and still reach it.
					case ListItemHAlignment.None:
						return;
					default:
						LogUtils.Info($"{mHAlignment} not yet handled.");
						break;
				}
			} else if (Orientation == ListOrientation.Vertical) {
				switch (mVAlignment) {
					case ListItemVAlignment.Top:	
						InnerBounds = OuterBounds;
						break;
					case ListItemVAlignment.Center:
						InnerBounds = GetVerticalCenteredBounds();
						break;
					case ListItemVAlignment.Bottom:
						InnerBounds = GetVerticalBottomAlignedBounds();
						break;
					case ListItemVAlignment.None:
						return;
					default:
						LogUtils.Info($"{mVAlignment} not yet handled.");
						break;
				}
			}

			OnItemCountSet();
		}

		Rectangle GetHorizontalCenteredBounds()
		{
			// With an outer width of 300 and content of 240, this gives X 30 and width 240.
			// Content of 400 gives X 0 and width 300. Y is 0, so padding is not kept.
			var innerBounds = (GetDisplayedItems()?.GetAlignmentBounds()) ?? Rectangle.Invalid;
			return new Rectangle(GameMath.Max(0, (OuterBounds.Width / 2) - (innerBounds.Width/2)), 0,
				GameMath.Min(innerBounds.Width, OuterBounds.Width), OuterBounds.Height);
		}

		Rectangle GetHorizontalRightAlignedBounds()
		{
			// With an outer width of 300 and content of 240, this gives X 60.
			var innerBounds = (GetDisplayedItems()?.GetAlignmentBounds()) ?? Rectangle.Invalid;
			return new Rectangle(GameMath.Max(0, OuterBounds.Width - innerBounds.Width), 0,
					GameMath.Min(innerBounds.Width, OuterBounds.Width), OuterBounds.Height);
		}

		Rectangle GetVerticalCenteredBounds()
		{
			var innerBounds = (GetDisplayedItems()?.GetAlignmentBounds()) ?? Rectangle.Invalid;
			return new Rectangle(0, GameMath.Max(0, (OuterBounds.Height / 2) - (innerBounds.Height/2)),
					OuterBounds.Width, GameMath.Min(innerBounds.Height, OuterBounds.Height));
		}

		Rectangle GetVerticalBottomAlignedBounds()
		{
			var innerBounds = (GetDisplayedItems()?.GetAlignmentBounds()) ?? Rectangle.Invalid;
			return new Rectangle(0, GameMath.Max(0, OuterBounds.Height - innerBounds.Height),
				OuterBounds.Width, GameMath.Min(innerBounds.Height, OuterBounds.Height));
		}

		/// <summary>
		/// Orientation is derived once in each constructor. An unrecognised layout logs an error
		/// and falls back to Horizontal.
		/// </summary>
		ListOrientation DeriveOrientation(ILayout iLayout)
		{
			if (iLayout is GridLayout) {
				return (((iLayout as GridLayout).Orientation == GridLayout.GridLayoutOrientation.horizontal) ? ListOrientation.Horizontal : ListOrientation.Vertical);
			} else if (iLayout is HorizontalLayout) {
				return ListOrientation.Horizontal;
			} else if (iLayout is VerticalLayout) {
				return ListOrientation.Vertical;
			}
			
			LogUtils.Error($"Unable to determine orientation for {iLayout}.");
			return ListOrientation.Horizontal;
		}

		void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// Stops the scroll timer so it no longer moves the list while it is off the stage.
			AutoScroll = false;
		}
	}
}
