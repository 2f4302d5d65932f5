// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Geom.Rectangle (axis-aligned rectangle of the Flash display list).
using System;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	public struct Rectangle : IEquatable<Rectangle>
	{
		public float X, Y, Width, Height;

		public Rectangle(float x, float y, float width, float height) { X = x; Y = y; Width = width; Height = height; }

		/// <summary>A rectangle with negative size; IsValid is false for it.</summary>
		public static readonly Rectangle Invalid = new Rectangle(0, 0, -1, -1);
		public static readonly Rectangle Empty = new Rectangle(0, 0, 0, 0);

		public float Left { get { return X; } set { Width += X - value; X = value; } }
		public float Top { get { return Y; } set { Height += Y - value; Y = value; } }
		public float Right { get { return X + Width; } set { Width = value - X; } }
		public float Bottom { get { return Y + Height; } set { Height = value - Y; } }
		public Vector2 Position { get { return new Vector2(X, Y); } }
		public Vector2 Size { get { return new Vector2(Width, Height); } set { Width = value.X; Height = value.Y; } }
		public Vector2 Min { get { return new Vector2(X, Y); } set { X = value.X; Y = value.Y; } }
		public Vector2 Max { get { return new Vector2(X + Width, Y + Height); } }
		public Vector2 Center { get { return new Vector2(X + Width / 2, Y + Height / 2); } }
		public bool IsValid { get { return Width >= 0 && Height >= 0 && !float.IsNaN(Width) && !float.IsNaN(Height); } }
		public bool IsEmpty { get { return Width <= 0 || Height <= 0; } }

		public bool Contains(Vector2 p) { return p.X >= X && p.X <= Right && p.Y >= Y && p.Y <= Bottom; }
		public bool Contains(float x, float y) { return Contains(new Vector2(x, y)); }
		public bool Intersects(Rectangle r) { return r.X <= Right && r.Right >= X && r.Y <= Bottom && r.Bottom >= Y; }

		/// <summary>Smallest rectangle holding both; an invalid one is ignored.</summary>
		public Rectangle Union(Rectangle r)
		{
			if (!r.IsValid) return this;
			if (!IsValid) return r;
			float x = System.Math.Min(X, r.X), y = System.Math.Min(Y, r.Y);
			return new Rectangle(x, y, System.Math.Max(Right, r.Right) - x, System.Math.Max(Bottom, r.Bottom) - y);
		}

		public static Rectangle FromPoints(Vector2 a, Vector2 b)
		{
			Vector2 min = Vector2.Min(a, b), max = Vector2.Max(a, b);
			return new Rectangle(min.X, min.Y, max.X - min.X, max.Y - min.Y);
		}

		public static bool operator ==(Rectangle a, Rectangle b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
		public static bool operator !=(Rectangle a, Rectangle b) { return !(a == b); }
		public bool Equals(Rectangle o) { return this == o; }
		public override bool Equals(object obj) { return obj is Rectangle r && this == r; }
		public override int GetHashCode() { return HashCode.Combine(X, Y, Width, Height); }
		public override string ToString() { return $"({X}, {Y}, {Width}, {Height})"; }
	}
}
