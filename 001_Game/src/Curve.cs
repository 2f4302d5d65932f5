/*
 * Interpolation helpers. Three easing functions blend two Vector3 endpoints by a clamped time,
 * three float curves reshape a parameter in 0..1, and CurveIDEx maps a CurveID to the matching
 * Vector3 blend as a delegate.
 */
using System;
using Common;
using Ixtarex.Engine;

namespace Game
{
	public static class Curve
	{
		public static Vector3 EaseOutCircular(Vector3 start, Vector3 end, float time)
		{
			var range = end - start;
			// Shifting time to t-1 traces a quarter circle: t=0 gives start, t=1 gives end, and
			// t=0.5 already covers about 87% of the range.
			time = GameMath.Clamp01(time) - 1;
			return range * (float)Math.Sqrt(1 - time * time) + start;
		}

		public static Vector3 EaseInOutCircular(Vector3 start, Vector3 end, float time)
		{
			var range = end - start;
			// Doubling time gives each half its own arc. With t=0.5, time is 1, so the second
			// branch runs with time -1 and returns the midpoint.
			time = GameMath.Clamp01(time) * 2;
			if (time < 1)
			{
				return -range / 2 * (GameMath.Sqrt(1 - time * time) - 1) + start;
			}

			time -= 2;
			return range / 2 * (GameMath.Sqrt(1 - time * time) + 1) + start;
		}

		public static Vector3 EaseInOutCubic(Vector3 start, Vector3 end, float time)
		{
			var range = end - start;
			// This splits the range the same way as the circular version. For example, t=0.25
			// becomes 0.5, and cubing it gives one sixteenth of the range.
			time = GameMath.Clamp01(time) * 2;
			if (time < 1)
			{
				return range / 2 * time * time * time + start;
			}

			time -= 2;
			return range / 2 * (time * time * time + 2) + start;
		}

		// Tweening
		public static float QuadEaseInOut(float t)
		{
			// t is not clamped here. The two quadratic halves meet at t=0.5 with the value 0.5.
			if (t <= .5f) return 2 * (t * t);
			t -= .5f;
			return 2 * t * (1 - t) + .5f;
		}

		public static float Bezier(float t)
		{
			// This is the polynomial 3t^2 - 2t^3: 0 at t=0, 1 at t=1, with zero slope at both
			// ends.
			return t * t * (3.0f - 2.0f * t);
		}

		public static float ParametricBlend(float t)
		{
			float sqt = t * t;
			// The denominator 2t^2 - 2t + 1 never drops below 0.5, so it cannot divide by zero.
			// For example, t=0.5 gives 0.25/0.5 = 0.5.
			return sqt / (2.0f * (sqt - t) + 1.0f);
		}
	}


	public static class CurveIDEx
	{
		public static Func<Vector3, Vector3, float, Vector3> GetVec3Func(this CurveID curve)
		{
			switch (curve)
			{
				case CurveID.EaseOutCircular:
					return Curve.EaseOutCircular;

				case CurveID.EaseInOutCircular:
					return Curve.EaseInOutCircular;

				case CurveID.EaseInOutCubic:
					return Curve.EaseInOutCubic;

				case CurveID.Lerp:
					return Vector3.Lerp;

				// A value without a case asserts and then falls back to linear interpolation, so
				// the caller still gets a working delegate.
				default:
					LogUtils.Assert(false, "Unhandled type: " + curve);
					return Vector3.Lerp;
			}
		}
	}
}
