// Stand-in for the engine's Ixtarex.Engine.Vector3 (three-float vector; laid out as the native side reads it).
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Vector3 : IEquatable<Vector3>
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public Vector3(float v) : this(v, v, v) { }
		public Vector3(Vector2 xy, float z) : this(xy.X, xy.Y, z) { }

		public static readonly Vector3 Zero = new Vector3(0, 0, 0);
		public static readonly Vector3 One = new Vector3(1, 1, 1);
		public static readonly Vector3 Up = new Vector3(0, 1, 0);
		public static readonly Vector3 Down = new Vector3(0, -1, 0);
		public static readonly Vector3 Right = new Vector3(1, 0, 0);
		public static readonly Vector3 Left = new Vector3(-1, 0, 0);
		public static readonly Vector3 Front = new Vector3(0, 0, 1);
		public static readonly Vector3 Back = new Vector3(0, 0, -1);
		public static readonly Vector3 UnitX = Right, UnitY = Up, UnitZ = Front;

		public float this[int i]
		{
			get => i == 0 ? X : i == 1 ? Y : i == 2 ? Z : throw new IndexOutOfRangeException();
			set { if (i == 0) X = value; else if (i == 1) Y = value; else if (i == 2) Z = value; else throw new IndexOutOfRangeException(); }
		}

		public bool IsNaN => float.IsNaN(X) || float.IsNaN(Y) || float.IsNaN(Z);
		public bool IsZero => X == 0 && Y == 0 && Z == 0;
		public bool IsValid => float.IsFinite(X) && float.IsFinite(Y) && float.IsFinite(Z);
		public float LengthSquared => X * X + Y * Y + Z * Z;
		public float LengthSq => LengthSquared;
		public float Length => (float)System.Math.Sqrt(LengthSquared);
		public Vector3 Normalized { get { var l = Length; return l > 0 ? this / l : Zero; } }
		public Vector2 XY => new Vector2(X, Y);
		public Vector2 XZ => new Vector2(X, Z);

		public Vector3 GetNormalized() => Normalized;
		/// <summary>Reorderings of the components.</summary>
		public Vector3 Sizzle => this;
		public Vector2 YX => new Vector2(Y, X);
		public void Normalize() => this = Normalized;
		public static Vector3 Normalize(Vector3 v) => v.Normalized;
		public float Dot(Vector3 o) => Dot(this, o);
		public static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		public Vector3 Cross(Vector3 o) => Cross(this, o);
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).Length;
		public float Distance(Vector3 other) => (this - other).Length;
		public Vector3 WithX(float x) => new Vector3(x, Y, Z);
		public Vector3 WithY(float y) => new Vector3(X, y, Z);
		public Vector3 WithZ(float z) => new Vector3(X, Y, z);
		public static float DistanceSquared(Vector3 a, Vector3 b) => (a - b).LengthSquared;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(System.Math.Min(a.X, b.X), System.Math.Min(a.Y, b.Y), System.Math.Min(a.Z, b.Z));
		public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(System.Math.Max(a.X, b.X), System.Math.Max(a.Y, b.Y), System.Math.Max(a.Z, b.Z));
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
		public static Vector3 operator *(Vector3 a, float s) => new Vector3(a.X * s, a.Y * s, a.Z * s);
		public static Vector3 operator *(float s, Vector3 a) => a * s;
		public static Vector3 operator *(Vector3 a, Vector3 b) => Scale(a, b);
		public static Vector3 operator /(Vector3 a, float s) => new Vector3(a.X / s, a.Y / s, a.Z / s);
		public static Vector3 operator /(Vector3 a, Vector3 b) => new Vector3(a.X / b.X, a.Y / b.Y, a.Z / b.Z);
		public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public bool Equals(Vector3 o) => this == o;
		public override bool Equals(object obj) => obj is Vector3 v && this == v;
		public override int GetHashCode() => HashCode.Combine(X, Y, Z);
		public override string ToString() => $"({X}, {Y}, {Z})";
	}
}
