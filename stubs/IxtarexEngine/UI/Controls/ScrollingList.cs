// Stand-in for the engine's Ixtarex.Engine.UI.Controls.ScrollingList: a ListView whose items a layout
// places inside InnerBounds and that scrolls them along the layout's axis, by drag or by index.
// Position is the holder's offset (0 at the start, negative further on); Value is the first item
// in view.
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;

namespace Ixtarex.Engine.UI.Controls
{
	public class ScrollingList : ListView
	{
		/// <summary>How a drag keeps moving after release.</summary>
		public class ScrollInput
		{
			public float Friction { get; set; } = 0.9f;
			public float Smoothing { get; set; }
		}

		Rectangle outerBounds = new Rectangle(0, 0, 0, 0);
		Rectangle innerBounds = Rectangle.Invalid;
		ILayout layout = new VerticalLayout();
		float position;
		int firstIndex;
		bool dragging;
		Vector2 lastDragPos;

		public event ValueChangeDelegate ValueChange;
		public event EventHandler<MoveEventArgs> Move;
		public event EventHandler<MoveEventArgs> MoveEnd;

		public ScrollingList(Type itemType) : base(itemType)
		{
			TouchBegin += (sender, e) => { dragging = AllowDrag; lastDragPos = e.StagePos; };
			TouchMove += OnDrag;
			TouchEnd += (sender, e) => EndDrag();
		}

		public ScrollInput Input { get; } = new ScrollInput();
		public bool AllowDrag { get; set; } = true;
		public bool Snap { get; set; }
		public float AutoScrollDuration { get; set; }
		public bool DebugMode { get; set; }

		public ILayout Layout
		{
			get { return layout; }
			set { layout = value ?? new VerticalLayout(); PositionElements(); }
		}

		public Rectangle OuterBounds
		{
			get { return outerBounds; }
			set { outerBounds = value; InvalidateCache(); PositionElements(); }
		}

		/// <summary>Where the items go; OuterBounds while not set.</summary>
		public Rectangle InnerBounds
		{
			get { return innerBounds.IsValid ? innerBounds : outerBounds; }
			set { innerBounds = value; PositionElements(); }
		}

		bool Horizontal
		{
			get
			{
				return layout is HorizontalLayout
					|| (layout is GridLayout grid && grid.Orientation == GridLayout.GridLayoutOrientation.horizontal);
			}
		}

		/// <summary>How far the items reach past the view along the scroll axis (0 when they fit).</summary>
		public float MaxScroll
		{
			get
			{
				Rectangle content = GetDisplayedItems().GetAlignmentBounds(holder);
				if (!content.IsValid)
					return 0;
				Rectangle view = InnerBounds;
				float extent = Horizontal ? content.Right - view.X : content.Bottom - view.Y;
				float size = Horizontal ? view.Width : view.Height;
				return System.Math.Max(0, extent - size);
			}
		}

		public float Position
		{
			get { return position; }
			set
			{
				float clamped = System.Math.Min(0, System.Math.Max(-MaxScroll, value));
				float delta = clamped - position;
				position = clamped;
				holder.X = Horizontal ? position : 0;
				holder.Y = Horizontal ? 0 : position;
				if (delta != 0)
					Move?.Invoke(this, new MoveEventArgs(position, delta));
				TriggerChange(FirstVisibleIndex(), firstIndex, false);
			}
		}

		/// <summary>0 at the start, 1 at the end.</summary>
		public float PositionRatio
		{
			get
			{
				float max = MaxScroll;
				return max <= 0 ? 0 : -position / max;
			}
		}

		/// <summary>The first item in view; setting it scrolls there.</summary>
		public int Value
		{
			get { return firstIndex; }
			set { DisplayList(value); }
		}

		int FirstVisibleIndex()
		{
			var items = Items;
			for (int i = 0; i < items.Count; i++)
			{
				float far = Horizontal ? items[i].X + items[i].Width : items[i].Y + items[i].Height;
				if (far + position > (Horizontal ? InnerBounds.X : InnerBounds.Y))
					return i;
			}
			return System.Math.Max(0, items.Count - 1);
		}

		/// <summary>Sets Value, raising ValueChange when it changes (or always when forced).</summary>
		protected void TriggerChange(int newValue, int unused, bool force)
		{
			int previous = firstIndex;
			firstIndex = newValue;
			if (force || previous != newValue)
				ValueChange?.Invoke(this, new ValueChangeEventArgs(previous, newValue));
		}

		/// <summary>Scrolls so that the item at index is the first in view.</summary>
		public void DisplayList(int index)
		{
			DisplayObject item = GetItemByDataIndex(index);
			if (item == null)
				return;
			Position = -(Horizontal ? item.X - InnerBounds.X : item.Y - InnerBounds.Y);
			MoveEnd?.Invoke(this, new MoveEventArgs(position, 0));
		}

		public void Next() { DisplayList(System.Math.Min(firstIndex + 1, itemCount - 1)); }

		public void Previous() { DisplayList(System.Math.Max(firstIndex - 1, 0)); }

		/// <summary>Scrolls to the item at index; no scroll animation runs here, so it is reached at once.</summary>
		public void ScrollTo(int index, float duration)
		{
			DisplayList(index);
		}

		/// <summary>Ends a drag in progress.</summary>
		public void StopMoving()
		{
			EndDrag();
		}

		/// <summary>Lays the items out again after one of them changed size.</summary>
		public void UpdateItemSize(DisplayObject item)
		{
			PositionElements();
		}

		protected override void OnItemCountSet()
		{
			base.OnItemCountSet();
			Position = 0;
		}

		protected override void PositionElements()
		{
			layout.Arrange(Items, InnerBounds);
			Position = position;
		}

		void OnDrag(object sender, TouchEventArgs e)
		{
			if (!dragging)
				return;
			Vector2 delta = e.StagePos - lastDragPos;
			lastDragPos = e.StagePos;
			Position += Horizontal ? delta.X : delta.Y;
		}

		void EndDrag()
		{
			if (!dragging)
				return;
			dragging = false;
			MoveEnd?.Invoke(this, new MoveEventArgs(position, 0));
		}

		public override Rectangle UpdateLocalBounds()
		{
			return outerBounds;
		}
	}
}
