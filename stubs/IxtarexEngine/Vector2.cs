// Stand-in for the engine's Ixtarex.Engine.Vector2 (two-float vector).
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Vector2 : IEquatable<Vector2>
	{
		public float X, Y;

		public Vector2(float x, float y) { X = x; Y = y; }
		public Vector2(float v) : this(v, v) { }

		public static readonly Vector2 Zero = new Vector2(0, 0);
		public static readonly Vector2 One = new Vector2(1, 1);
		public static readonly Vector2 NaN = new Vector2(float.NaN, float.NaN);
		public static readonly Vector2 UnitX = new Vector2(1, 0), UnitY = new Vector2(0, 1);

		public float this[int i]
		{
			get => i == 0 ? X : i == 1 ? Y : throw new IndexOutOfRangeException();
			set { if (i == 0) X = value; else if (i == 1) Y = value; else throw new IndexOutOfRangeException(); }
		}

		public Vector2 YX => new Vector2(Y, X);
		public float LengthSquared => X * X + Y * Y;
		public float LengthSq => LengthSquared;
		public float Length => (float)System.Math.Sqrt(LengthSquared);
		public bool IsNaN => float.IsNaN(X) || float.IsNaN(Y);
		public Vector2 Normalized { get { var l = Length; return l > 0 ? this / l : Zero; } }
		public void Normalize() => this = Normalized;
		public static float Dot(Vector2 a, Vector2 b) => a.X * b.X + a.Y * b.Y;
		public static float Distance(Vector2 a, Vector2 b) => (a - b).Length;
		public float DistanceSq(Vector2 o) => (this - o).LengthSquared;
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * t;
		public static Vector2 Min(Vector2 a, Vector2 b) => new Vector2(System.Math.Min(a.X, b.X), System.Math.Min(a.Y, b.Y));
		public static Vector2 Max(Vector2 a, Vector2 b) => new Vector2(System.Math.Max(a.X, b.X), System.Math.Max(a.Y, b.Y));

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.X, -a.Y);
		public static Vector2 operator *(Vector2 a, float s) => new Vector2(a.X * s, a.Y * s);
		public static Vector2 operator *(float s, Vector2 a) => a * s;
		public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.X * b.X, a.Y * b.Y);
		public static Vector2 operator /(Vector2 a, float s) => new Vector2(a.X / s, a.Y / s);
		public static Vector2 operator /(Vector2 a, Vector2 b) => new Vector2(a.X / b.X, a.Y / b.Y);
		public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

		public bool Equals(Vector2 o) => this == o;
		public override bool Equals(object obj) => obj is Vector2 v && this == v;
		public override int GetHashCode() => HashCode.Combine(X, Y);
		public override string ToString() => $"({X}, {Y})";
	}
}
