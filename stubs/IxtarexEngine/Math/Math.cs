// Stand-in for the engine's Ixtarex.Engine.Math.Math (float maths helpers).
namespace Ixtarex.Engine.Math
{
	public static class Math
	{
		public const float PI = (float)System.Math.PI;
		public static float Abs(float v) => System.Math.Abs(v);
		public static int Abs(int v) => System.Math.Abs(v);
		public static float Min(float a, float b) => System.Math.Min(a, b);
		public static int Min(int a, int b) => System.Math.Min(a, b);
		public static float Max(float a, float b) => System.Math.Max(a, b);
		public static int Max(int a, int b) => System.Math.Max(a, b);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Lerp(float a, float b, float t) => a + (b - a) * t;
		public static float LerpClamped(float a, float b, float t) => Lerp(a, b, Clamp(t, 0, 1));
		public static float SmoothStep(float a, float b, float t) { t = Clamp((t - a) / (b - a), 0, 1); return t * t * (3 - 2 * t); }
		public static float Pow(float a, float b) => (float)System.Math.Pow(a, b);
		public static float Sqrt(float v) => (float)System.Math.Sqrt(v);
		public static float Sin(float v) => (float)System.Math.Sin(v);
		public static float Cos(float v) => (float)System.Math.Cos(v);
		public static float Tan(float v) => (float)System.Math.Tan(v);
		public static float Atan(float v) => (float)System.Math.Atan(v);
		public static float Atan2(float y, float x) => (float)System.Math.Atan2(y, x);
		public static float Exp(float v) => (float)System.Math.Exp(v);
		public static float Log(float v) => (float)System.Math.Log(v);
		public static float Floor(float v) => (float)System.Math.Floor(v);
		public static float Ceil(float v) => (float)System.Math.Ceiling(v);
		public static float Round(float v) => (float)System.Math.Round(v);
		public static int FloorInt(float v) => (int)System.Math.Floor(v);
		public static int CeilInt(float v) => (int)System.Math.Ceiling(v);
		public static int RoundInt(float v) => (int)System.Math.Round(v);
		public static float RoundToSignificant(float v, int digits)
		{
			if (v == 0) return 0;
			double scale = System.Math.Pow(10, digits - 1 - (int)System.Math.Floor(System.Math.Log10(System.Math.Abs(v))));
			return (float)(System.Math.Round(v * scale) / scale);
		}
	}
}
