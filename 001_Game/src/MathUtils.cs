/*
 * Clamping helpers for longs, doubles, integer 2D vectors, and the X and Y of a 3D vector.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	public static class MathUtils
	{
		public static long Clamp(long value, long min, long max)
		{
			return (value < min) ? min : (value > max) ? max : value;
		}

		public static Vector2i Clamp(Vector2i vec2, Vector2i min, Vector2i max)
		{
			vec2.X = GameMath.Clamp(vec2.X, min.X, max.X);
			vec2.Y = GameMath.Clamp(vec2.Y, min.Y, max.Y);

			return vec2;
		}

		/// <summary>
		/// Only X and Y are clamped; Z comes back unchanged.
		/// </summary>
		public static Vector3 ClampXY(Vector3 vec3, Vector2 min, Vector2 max)
		{
			vec3.X = GameMath.Clamp(vec3.X, min.X, max.X);
			vec3.Y = GameMath.Clamp(vec3.Y, min.Y, max.Y);

			return vec3;
		}

		/// <summary>
		/// If min is above max, the long overload returns min for values below min and max for all
		/// others, while this double version always returns max.
		/// </summary>
		public static double Clamp(double value, double min, double max) => System.Math.Min(System.Math.Max(value, min), max);
	}
}
