/*
 * Tween easing curves, grouped by shape, each mapping elapsed time to a value. Every function
 * takes (currentTime, startValue, deltaValue, duration) and returns startValue plus deltaValue
 * scaled by the curve at currentTime/duration. EaseIn variants accelerate away from the start and
 * EaseOut variants decelerate into the end. EaseInOut variants normalise time to 0..2 and join two
 * half curves at deltaValue/2. Assignments to currentTime inside expressions change only the local
 * copy, and C# evaluates operands left to right, so a factor after an assignment sees the updated
 * value. Any of these fits an EaseDelegate, which TweenLite calls with start 0 and delta 1 to get
 * a ratio.
 */
using System;

namespace UserInterface
{
  public static class Easing
	{
		public static class None
		{
			/// <summary>
			/// Linear: for currentTime 5, startValue 10, deltaValue 20 and duration 10, the result
			/// is 20 × 5 / 10 + 10 = 20.
			/// </summary>
			public static double EaseNone(double currentTime, double startValue, double deltaValue, double duration)
			{
				return deltaValue * currentTime / duration + startValue;
			}
		}

		public static class Regular
		{
			/// <summary>
			/// Regular uses the same quadratic formulas as Quadratic, written with in-expression
			/// assignments.
			/// </summary>
			public static double EaseIn(double currentTime, double startValue, double deltaValue, double duration)
			{
				return deltaValue * (currentTime /= duration) * currentTime + startValue;
			}

			public static double EaseOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				// Multiplying by (t - 2) gives 2t - t², whose slope is zero at t = 1; at t = 0.5
				// it returns startValue + 0.75 deltaValue.
				return (0.0 - deltaValue) * (currentTime /= duration) * (currentTime - 2.0) + startValue;
			}

			public static double EaseInOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				// After dividing by half the duration, values below 1 form the first half. The
				// second half shifts t down by 1, so at t = 1 both branches give deltaValue/2 and
				// at t = 2 the result is startValue + deltaValue.
				if ((currentTime /= duration / 2.0) < 1.0) {
					return deltaValue / 2.0 * currentTime * currentTime + startValue;
				}
				return (0.0 - deltaValue) / 2.0 * ((currentTime -= 1.0) * (currentTime - 2.0) - 1.0) + startValue;
			}
		}

		public static class Back
		{
			public static double EaseIn(double currentTime, double startValue, double deltaValue, double duration)
			{
				// The cubic factor is negative for small t, so the value first moves below
				// startValue: at t = 0.2 it is 0.04 × (0.540316 - 1.70158) ≈ -0.046 deltaValue.
				return deltaValue * (currentTime /= duration) * currentTime * (2.70158 * currentTime - 1.70158) + startValue;
			}

			public static double EaseOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				// Time is shifted to run from -1 to 0, so t = 0 gives startValue and t = duration
				// gives exactly startValue + deltaValue, passing beyond it on the way.
				return deltaValue * ((currentTime = currentTime / duration - 1.0) * currentTime * (2.70158 * currentTime + 1.70158) + 1.0) + startValue;
			}

			public static double EaseInOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				if ((currentTime /= duration / 2.0) < 1.0) {
					// 2.5949095 is the 1.70158 overshoot scaled by 1.525 for the half-length halves,
					// and 3.5949095 is that plus 1.
					return deltaValue / 2.0 * (currentTime * currentTime * (3.5949095 * currentTime - 2.5949095)) + startValue;
				}
				// Shifting by 2 maps the second half onto -1..0, mirroring the first half around
				// the midpoint.
				return deltaValue / 2.0 * ((currentTime -= 2.0) * currentTime * (3.5949095 * currentTime + 2.5949095) + 2.0) + startValue;
			}
		}

		public static class Quadratic
		{
			public static double EaseIn(double currentTime, double startValue, double deltaValue, double duration)
			{
				currentTime /= duration;
				return deltaValue * currentTime * currentTime + startValue;
			}

			public static double EaseOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				currentTime /= duration;
				return (0.0 - deltaValue) * currentTime * (currentTime - 2.0) + startValue;
			}

			public static double EaseInOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				if ((currentTime /= duration / 2.0) < 1.0) {
					return deltaValue / 2.0 * currentTime * currentTime + startValue;
				}
				currentTime -= 1.0;
				return (0.0 - deltaValue) / 2.0 * (currentTime * (currentTime - 2.0) - 1.0) + startValue;
			}
		}

		public static class Cubic
		{
			public static double EaseIn(double currentTime, double startValue, double deltaValue, double duration)
			{
				currentTime /= duration;
				return deltaValue * currentTime * currentTime * currentTime + startValue;
			}

			public static double EaseOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				currentTime /= duration;
				currentTime -= 1.0;
				return deltaValue * (currentTime * currentTime * currentTime + 1.0) + startValue;
			}

			public static double EaseInOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				if ((currentTime /= duration / 2.0) < 1.0) {
					return deltaValue / 2.0 * currentTime * currentTime * currentTime + startValue;
				}
				// Subtracting 2 maps the second half to -1..0, so at the midpoint the cube is -1
				// and the result is deltaValue/2; at the end it is deltaValue.
				currentTime -= 2.0;
				return deltaValue / 2.0 * (currentTime * currentTime * currentTime + 2.0) + startValue;
			}
		}

		public static class Elastic
		{
			public static double EaseIn(double currentTime, double startValue, double deltaValue, double duration)
			{
				// The period is 30% of the duration and the phase shift a quarter period. Because
				// the sine argument also scales with duration, the number of swings is the same
				// for any duration, and amplitude equals deltaValue so the swings are sized to the
				// change.
				double period = duration * 0.3;
				double phaseShift = period / 4.0;
				double amplitude = deltaValue;
				// Exact time checks return the endpoints without the oscillation term; the end
				// check matches only when currentTime equals duration exactly.
				if (currentTime == 0.0) {
					return startValue;
				}
				if ((currentTime /= duration) == 1.0) {
					return startValue + deltaValue;
				}
				// With t shifted to -1..0, 2^(10t) grows from about 0.001 to 1, so the oscillation
				// swells toward the end.
				return 0.0 - (amplitude * Math.Pow(2.0, 10.0 * (currentTime -= 1.0)) * Math.Sin((currentTime * duration - phaseShift) * (Math.PI * 2.0) / period)) + startValue;
			}

			public static double EaseOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				double period = duration * 0.3;
				double phaseShift = period / 4.0;
				double amplitude = deltaValue;
				if (currentTime == 0.0) {
					return startValue;
				}
				if ((currentTime /= duration) == 1.0) {
					return startValue + deltaValue;
				}
				// The envelope 2^(-10t) shrinks the oscillation around the end value: at
				// currentTime = duration/2 the sine is 0.5 and the envelope 1/32, giving
				// startValue + 1.015625 deltaValue.
				return amplitude * Math.Pow(2.0, -10.0 * currentTime) * Math.Sin((currentTime * duration - phaseShift) * (Math.PI * 2.0) / period) + deltaValue + startValue;
			}

			public static double EaseInOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				// The in-out form uses a 45% period and normalises time to 0..2, returning the end
				// value exactly at 2.
				double period = duration * 0.44999999999999996;
				double phaseShift = period / 4.0;
				double amplitude = deltaValue;
				if (currentTime == 0.0) {
					return startValue;
				}
				if ((currentTime /= duration / 2.0) == 2.0) {
					return startValue + deltaValue;
				}
				// The first half is the in curve at half weight and the second the out curve at
				// half weight plus deltaValue, each shifting t by 1.
				if (currentTime < 1.0) {
					return -0.5 * (amplitude * Math.Pow(2.0, 10.0 * (currentTime -= 1.0)) * Math.Sin((currentTime * duration - phaseShift) * (Math.PI * 2.0) / period)) + startValue;
				}
				return amplitude * Math.Pow(2.0, -10.0 * (currentTime -= 1.0)) * Math.Sin((currentTime * duration - phaseShift) * (Math.PI * 2.0) / period) * 0.5 + deltaValue + startValue;
			}
		}

		public static class Strong
		{
			public static double EaseIn(double currentTime, double startValue, double deltaValue, double duration)
			{
				// Strong is quintic: the normalised time is raised to the fifth power.
				return deltaValue * (currentTime /= duration) * currentTime * currentTime * currentTime * currentTime + startValue;
			}

			public static double EaseOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				return deltaValue * ((currentTime = currentTime / duration - 1.0) * currentTime * currentTime * currentTime * currentTime + 1.0) + startValue;
			}

			public static double EaseInOut(double currentTime, double startValue, double deltaValue, double duration)
			{
				if ((currentTime /= duration / 2.0) < 1.0) {
					return deltaValue / 2.0 * currentTime * currentTime * currentTime * currentTime * currentTime + startValue;
				}
				return deltaValue / 2.0 * ((currentTime -= 2.0) * currentTime * currentTime * currentTime * currentTime + 2.0) + startValue;
			}
		}
	}
}
