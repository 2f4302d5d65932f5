// Stand-in for the engine's Ixtarex.Engine.PerlinNoise: smooth one-dimensional gradient noise, about -1 to 1, that is 0
// at every whole number and changes gradually between them.
using System;

namespace Ixtarex.Engine
{
	public static class PerlinNoise
	{
		public static float Generate(float x)
		{
			int i0 = (int)System.Math.Floor(x);
			float x0 = x - i0;
			float x1 = x0 - 1f;
			// Quintic fade, so the curve has no kink at whole numbers.
			float t = x0 * x0 * x0 * (x0 * (x0 * 6f - 15f) + 10f);
			float g0 = Gradient(i0) * x0;
			float g1 = Gradient(i0 + 1) * x1;
			return 2f * (g0 + t * (g1 - g0));
		}

		/// <summary>A slope in [-1, 1] fixed for each whole number.</summary>
		static float Gradient(int i)
		{
			uint h = (uint)i * 0x9E3779B1u;
			h ^= h >> 15;
			h *= 0x85EBCA77u;
			h ^= h >> 13;
			return (h & 0xFFFF) / 32767.5f - 1f;
		}
	}
}
