// Stand-in for the engine's Ixtarex.Engine.Color (float RGBA colour, 0..1 a channel).
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Color : IEquatable<Color>
	{
		public float R, G, B, A;

		public Color(float r, float g, float b, float a = 1f) { R = r; G = g; B = b; A = a; }

		public static readonly Color White = new Color(1, 1, 1, 1);
		public static readonly Color Black = new Color(0, 0, 0, 1);
		public static readonly Color Clear = new Color(0, 0, 0, 0);
		public static readonly Color Red = new Color(1, 0, 0, 1);
		public static readonly Color Green = new Color(0, 1, 0, 1);
		public static readonly Color Blue = new Color(0, 0, 1, 1);
		public static readonly Color Yellow = new Color(1, 1, 0, 1);
		public static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1);
		public static readonly Color Maroon = new Color(0.5f, 0, 0, 1);

		public Color WithA(float a) => new Color(R, G, B, a);
		public Color32 ToColor32() => new Color32(ToByte(R), ToByte(G), ToByte(B), ToByte(A));
		public Vector3 ToVector3() => new Vector3(R, G, B);
		public Vector4 ToVector4() => new Vector4(R, G, B, A);
		/// <summary>sRGB to linear, alpha kept.</summary>
		public Color ToLinearGamma() => new Color(Lin(R), Lin(G), Lin(B), A);
		/// <summary>Linear to sRGB, alpha kept.</summary>
		public Color ToSrgbGamma() => new Color(Srgb(R), Srgb(G), Srgb(B), A);
		static float Srgb(float c) => c <= 0.0031308f ? c * 12.92f : 1.055f * (float)System.Math.Pow(c, 1 / 2.4f) - 0.055f;
		public static explicit operator Color32(Color c) => c.ToColor32();
		static float Lin(float c) => c <= 0.04045f ? c / 12.92f : (float)System.Math.Pow((c + 0.055f) / 1.055f, 2.4f);
		static byte ToByte(float f) => (byte)System.Math.Round(System.Math.Max(0f, System.Math.Min(1f, f)) * 255f);

		public static Color Max(Color a, Color b) => new Color(System.Math.Max(a.R, b.R), System.Math.Max(a.G, b.G), System.Math.Max(a.B, b.B), System.Math.Max(a.A, b.A));
		public static Color Lerp(Color a, Color b, float t) => new Color(a.R + (b.R - a.R) * t, a.G + (b.G - a.G) * t, a.B + (b.B - a.B) * t, a.A + (b.A - a.A) * t);

		public static Color operator *(Color c, float s) => new Color(c.R * s, c.G * s, c.B * s, c.A * s);
		public static Color operator *(Color a, Color b) => new Color(a.R * b.R, a.G * b.G, a.B * b.B, a.A * b.A);
		public static Color operator +(Color a, Color b) => new Color(a.R + b.R, a.G + b.G, a.B + b.B, a.A + b.A);
		public static bool operator ==(Color a, Color b) => a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
		public static bool operator !=(Color a, Color b) => !(a == b);
		public bool Equals(Color o) => this == o;
		public override bool Equals(object obj) => obj is Color c && this == c;
		public override int GetHashCode() => HashCode.Combine(R, G, B, A);
		public override string ToString() => $"({R}, {G}, {B}, {A})";
	}
}
