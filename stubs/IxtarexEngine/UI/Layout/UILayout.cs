// Stand-in for the engine's list layouts of Ixtarex.Engine.UI.Layout: each places a list's items in a
// bounds rectangle, in order, with the spacing given.
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Layout
{
	public interface ILayout
	{
		/// <summary>Positions the items inside bounds.</summary>
		void Arrange(IReadOnlyList<DisplayObject> items, Rectangle bounds);
	}

	public abstract class UILayout : ILayout
	{
		public float HSpacing { get; set; }
		public float VSpacing { get; set; }
		/// <summary>How the items sit across the layout's width.</summary>
		public HorizontalAnchor HAnchor { get; set; }

		public abstract void Arrange(IReadOnlyList<DisplayObject> items, Rectangle bounds);
	}

	/// <summary>Items in a row, left to right.</summary>
	public class HorizontalLayout : UILayout
	{
		public override void Arrange(IReadOnlyList<DisplayObject> items, Rectangle bounds)
		{
			float x = bounds.X;
			foreach (DisplayObject item in items)
			{
				item.X = x;
				item.Y = bounds.Y;
				x += item.Width + HSpacing;
			}
		}
	}

	/// <summary>Items in a column, top to bottom.</summary>
	public class VerticalLayout : UILayout
	{
		public override void Arrange(IReadOnlyList<DisplayObject> items, Rectangle bounds)
		{
			float y = bounds.Y;
			foreach (DisplayObject item in items)
			{
				item.X = bounds.X;
				item.Y = y;
				y += item.Height + VSpacing;
			}
		}
	}

	/// <summary>Items in cells. A cell size up to 1 is a share of the bounds, above 1 is in pixels.
	/// Horizontal fills each column top to bottom, then moves right; vertical fills rows.</summary>
	public class GridLayout : UILayout
	{
		public enum GridLayoutOrientation
		{
			horizontal,
			vertical,
			Horizontal = horizontal,
			Vertical = vertical,
		}

		public GridLayoutOrientation Orientation { get; set; } = GridLayoutOrientation.vertical;
		public float CellWidth { get; set; } = 1;
		public float CellHeight { get; set; } = 1;

		public override void Arrange(IReadOnlyList<DisplayObject> items, Rectangle bounds)
		{
			float w = CellWidth <= 1 ? CellWidth * bounds.Width : CellWidth;
			float h = CellHeight <= 1 ? CellHeight * bounds.Height : CellHeight;
			int perLine = Orientation == GridLayoutOrientation.horizontal
				? System.Math.Max(1, (int)((bounds.Height + VSpacing) / System.Math.Max(1, h + VSpacing)))
				: System.Math.Max(1, (int)((bounds.Width + HSpacing) / System.Math.Max(1, w + HSpacing)));
			for (int i = 0; i < items.Count; i++)
			{
				int line = i / perLine, cell = i % perLine;
				int col = Orientation == GridLayoutOrientation.horizontal ? line : cell;
				int row = Orientation == GridLayoutOrientation.horizontal ? cell : line;
				items[i].X = bounds.X + col * (w + HSpacing);
				items[i].Y = bounds.Y + row * (h + VSpacing);
			}
		}
	}

	/// <summary>The older way of naming a list's layout.</summary>
	public enum ListStrategies
	{
		SingleRowHorizontalForward,
		SingleRowHorizontalReverse,
		SingleRowVerticalForward,
		SingleRowVerticalReverse,
		MultiRowHorizontalForward,
		MultiRowVerticalForward,
	}
}
