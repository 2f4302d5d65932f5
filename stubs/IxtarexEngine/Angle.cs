// Stand-in for the engine's Ixtarex.Engine.Angle (an angle kept in radians).
using System;

namespace Ixtarex.Engine
{
	public struct Angle : IEquatable<Angle>, IComparable<Angle>
	{
		public const float Deg2Rad = (float)(System.Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / System.Math.PI);

		public float Radians;

		public Angle(float radians) { Radians = radians; }

		public static readonly Angle Zero = new Angle(0);
		public static readonly Angle Tau = new Angle((float)(2 * System.Math.PI));

		public float Degrees { get => Radians * Rad2Deg; set => Radians = value * Deg2Rad; }

		public static Angle FromDegrees(float degrees) => new Angle(degrees * Deg2Rad);
		public static Angle FromRadians(float radians) => new Angle(radians);

		public static Angle operator +(Angle a, Angle b) => new Angle(a.Radians + b.Radians);
		public static Angle operator -(Angle a, Angle b) => new Angle(a.Radians - b.Radians);
		public static Angle operator -(Angle a) => new Angle(-a.Radians);
		public static Angle operator *(Angle a, float s) => new Angle(a.Radians * s);
		public static Angle operator *(float s, Angle a) => new Angle(a.Radians * s);
		public static Angle operator /(Angle a, float s) => new Angle(a.Radians / s);
		public static bool operator <(Angle a, Angle b) => a.Radians < b.Radians;
		public static bool operator >(Angle a, Angle b) => a.Radians > b.Radians;
		public static bool operator <=(Angle a, Angle b) => a.Radians <= b.Radians;
		public static bool operator >=(Angle a, Angle b) => a.Radians >= b.Radians;
		public static bool operator ==(Angle a, Angle b) => a.Radians == b.Radians;
		public static bool operator !=(Angle a, Angle b) => a.Radians != b.Radians;

		public int CompareTo(Angle o) => Radians.CompareTo(o.Radians);
		public bool Equals(Angle o) => Radians == o.Radians;
		public override bool Equals(object obj) => obj is Angle a && Equals(a);
		public override int GetHashCode() => Radians.GetHashCode();
		public override string ToString() => Degrees + "°";
	}
}
