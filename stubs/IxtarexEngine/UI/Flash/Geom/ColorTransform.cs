// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Geom.ColorTransform (per-channel multiplier and offset).
namespace Ixtarex.Engine.UI.Flash.Geom
{
	public struct ColorTransform
	{
		/// <summary>Each channel: X is the multiplier, Y the offset (0..255): out = in * X + Y.</summary>
		public Vector2 Red, Green, Blue, AlphaChannel;

		public ColorTransform(Vector2 red, Vector2 green, Vector2 blue, Vector2 alpha)
		{
			Red = red; Green = green; Blue = blue; AlphaChannel = alpha;
		}

		/// <summary>The alpha multiplier.</summary>
		public float Alpha
		{
			get { return AlphaChannel.X; }
			set { AlphaChannel.X = value; }
		}

		public static readonly ColorTransform Identity = new ColorTransform(new Vector2(1, 0), new Vector2(1, 0), new Vector2(1, 0), new Vector2(1, 0));

		/// <summary>Applies a, then b.</summary>
		public static ColorTransform operator *(ColorTransform a, ColorTransform b)
		{
			return new ColorTransform(Combine(a.Red, b.Red), Combine(a.Green, b.Green), Combine(a.Blue, b.Blue), Combine(a.AlphaChannel, b.AlphaChannel));
		}

		static Vector2 Combine(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.X + b.Y); }
	}
}
