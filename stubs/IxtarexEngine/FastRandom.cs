// Stand-in for the engine's Ixtarex.Engine.FastRandom: a seedable xorshift random number generator.
using System;

namespace Ixtarex.Engine
{
	public class FastRandom
	{
		private uint mX, mY, mZ, mW;

		public FastRandom() : this(Random.Shared.Next()) { }

		public FastRandom(int seed) { Reinitialise(seed); }

		public void Reinitialise(int seed)
		{
			mX = (uint)seed;
			mY = 842502087;
			mZ = 3579807591;
			mW = 273326509;
		}

		private uint NextUInt()
		{
			uint t = mX ^ (mX << 11);
			mX = mY; mY = mZ; mZ = mW;
			return mW = mW ^ (mW >> 19) ^ t ^ (t >> 8);
		}

		/// <summary>A value in [0, int.MaxValue).</summary>
		public int Next()
		{
			uint r = NextUInt() & 0x7FFFFFFF;
			return r == 0x7FFFFFFF ? Next() : (int)r;
		}

		/// <summary>A value in [0, upperBound).</summary>
		public int Next(int upperBound)
		{
			if (upperBound < 0)
				throw new ArgumentOutOfRangeException(nameof(upperBound));
			return (int)(NextDouble() * upperBound);
		}

		/// <summary>A value in [lowerBound, upperBound).</summary>
		public int Next(int lowerBound, int upperBound)
		{
			if (lowerBound > upperBound)
				throw new ArgumentOutOfRangeException(nameof(upperBound));
			return lowerBound + (int)(NextDouble() * ((long)upperBound - lowerBound));
		}

		/// <summary>A value in [0, int.MaxValue].</summary>
		public int NextInt() => (int)(NextUInt() & 0x7FFFFFFF);

		/// <summary>A value in [0, 1).</summary>
		public double NextDouble() => (NextUInt() >> 1) * (1.0 / 2147483648.0);

		/// <summary>A value in [0, 1).</summary>
		public float NextFloat() => (float)((NextUInt() >> 8) * (1.0 / 16777216.0));
	}
}
