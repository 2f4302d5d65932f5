// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Display.Graphics (vector drawing of a display object).
// Nothing is rasterised: the drawn rectangles are kept so that bounds and hit tests see them.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public enum GradientType
	{
		Linear,
		Radial,
	}

	public class Graphics : IDisposable
	{
		readonly DisplayObject owner;
		readonly List<Rectangle> shapes = new List<Rectangle>();

		public Graphics(DisplayObject owner)
		{
			this.owner = owner;
		}

		uint fillColor;
		float fillAlpha;
		BitmapData fillBitmap;
		bool filling;
		uint lineColor;
		float lineThickness;
		Vector2 pen;

		/// <summary>The union of everything drawn, or an invalid rectangle when nothing is.</summary>
		public Rectangle Bounds
		{
			get
			{
				Rectangle bounds = Rectangle.Invalid;
				foreach (Rectangle r in shapes)
					bounds = bounds.Union(r);
				return bounds;
			}
		}

		public void BeginFill(uint color, float alpha = 1.0f)
		{
			fillColor = color;
			fillAlpha = alpha;
			fillBitmap = null;
			filling = true;
		}

		public void BeginFill(Color32 color)
		{
			BeginFill(((uint)color.R << 16) | ((uint)color.G << 8) | color.B, color.A / 255f);
		}

		public void BeginBitmapFill(BitmapData bitmap, Matrix matrix, bool repeat = true, bool smooth = false)
		{
			BeginFill(0xffffff);
			fillBitmap = bitmap;
		}

		public void BeginBitmapFill(BitmapData bitmap)
		{
			BeginBitmapFill(bitmap, Matrix.Identity);
		}

		/// <summary>A gradient fill: colours at ratios (0..1) across box, turned by matrix.</summary>
		public void BeginGradientFill(GradientType type, Color32[] colors, float[] ratios, Rectangle box, Matrix matrix)
		{
			BeginFill(colors.Length > 0 ? colors[0] : new Color32());
		}

		public void LineStyle(uint color, float thickness = 1)
		{
			lineColor = color;
			lineThickness = thickness;
		}

		public void LineStyle(Color32 color, float thickness = 1)
		{
			LineStyle(((uint)color.R << 16) | ((uint)color.G << 8) | color.B, thickness);
		}

		public void MoveTo(float x, float y)
		{
			pen = new Vector2(x, y);
		}

		/// <summary>Draws a line from the pen to (x, y); the pen moves there.</summary>
		public void LineTo(float x, float y)
		{
			Vector2 to = new Vector2(x, y);
			DrawRect(Rectangle.FromPoints(pen, to));
			pen = to;
		}

		public void EndFill()
		{
			filling = false;
		}

		public void DrawRect(float x, float y, float width, float height)
		{
			DrawRect(new Rectangle(x, y, width, height));
		}

		public void DrawRect(Rectangle rect)
		{
			shapes.Add(rect);
			owner?.InvalidateCache();
		}

		public void DrawCircle(float x, float y, float radius)
		{
			DrawRect(x - radius, y - radius, radius * 2, radius * 2);
		}

		public void Clear()
		{
			shapes.Clear();
			filling = false;
			fillBitmap = null;
			owner?.InvalidateCache();
		}

		internal void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
		}

		public void Dispose()
		{
			shapes.Clear();
		}
	}
}
