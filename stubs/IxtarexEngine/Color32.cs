// Stand-in for the engine's Ixtarex.Engine.Color32 (byte RGBA colour).
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	[StructLayout(LayoutKind.Sequential)]
	public struct Color32 : IEquatable<Color32>
	{
		public byte R, G, B, A;

		public Color32(byte r, byte g, byte b, byte a = 255) { R = r; G = g; B = b; A = a; }
		public Color32(Color32 color, byte a) : this(color.R, color.G, color.B, a) { }

		public static readonly Color32 White = new Color32(255, 255, 255, 255);
		public static readonly Color32 Black = new Color32(0, 0, 0, 255);
		public static readonly Color32 Gray = new Color32(128, 128, 128, 255);
		public static readonly Color32 Yellow = new Color32(255, 255, 0, 255);
		public static readonly Color32 Clear = new Color32(0, 0, 0, 0);

		public Color ToColor() => new Color(R / 255f, G / 255f, B / 255f, A / 255f);
		public uint ToARGB() => ((uint)A << 24) | ((uint)R << 16) | ((uint)G << 8) | B;

		public static Color32 FromARGB(uint argb) => new Color32((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));
		public static Color32 FromARGB(int argb) => FromARGB((uint)argb);

		/// <summary>Reads "RRGGBB" or "RRGGBBAA", with or without a leading '#'.</summary>
		public static bool TryParseHex(string text, out Color32 color)
		{
			color = default(Color32);
			if (text == null) return false;
			if (text.StartsWith("#")) text = text.Substring(1);
			if (text.Length >= 8 && uint.TryParse(text.Substring(0, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v8))
			{
				color = new Color32((byte)(v8 >> 24), (byte)(v8 >> 16), (byte)(v8 >> 8), (byte)v8);
				return true;
			}
			if (text.Length >= 6 && uint.TryParse(text.Substring(0, 6), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v6))
			{
				color = new Color32((byte)(v6 >> 16), (byte)(v6 >> 8), (byte)v6, 255);
				return true;
			}
			return false;
		}

		public static implicit operator Color(Color32 c) => c.ToColor();

		public static bool operator ==(Color32 a, Color32 b) => a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
		public static bool operator !=(Color32 a, Color32 b) => !(a == b);
		public bool Equals(Color32 o) => this == o;
		public override bool Equals(object obj) => obj is Color32 c && this == c;
		public override int GetHashCode() => HashCode.Combine(R, G, B, A);
		public override string ToString() => $"#{R:X2}{G:X2}{B:X2}{A:X2}";
	}
}
