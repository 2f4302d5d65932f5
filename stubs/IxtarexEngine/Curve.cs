// Stand-in for the engine's Ixtarex.Engine.Curve and Range<T>: a curve through keys (x, y), evaluated between them
// (linear or cubic smoothstep), and a closed range of values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	public struct Range<T>
	{
		public Range(T min, T max) { Min = min; Max = max; }
		public T Min;
		public T Max;
	}

	public enum CurveInterpolation { Constant, Linear, Cubic }
	public enum CurveWrapMode { Clamp, Loop }

	public class Curve : IEnumerable<Curve.Key>
	{
		public struct Key
		{
			public Vector2 Value;
			public CurveInterpolation Interpolation;
		}

		readonly List<Key> keys = new List<Key>();

		public CurveWrapMode AfterWrapMode { get; set; }
		public int KeyCount => keys.Count;
		public IReadOnlyList<Key> Keys => keys;
		public Key GetKey(int index) => keys[index];

		/// <summary>Adds a key, kept in order of x.</summary>
		public void Add(Vector2 value, CurveInterpolation interpolation)
		{
			int i = keys.FindIndex(k => k.Value.X > value.X);
			var key = new Key { Value = value, Interpolation = interpolation };
			if (i < 0) keys.Add(key); else keys.Insert(i, key);
		}

		public Range<float> ArgumentRange => keys.Count == 0 ? new Range<float>(0, 0) : new Range<float>(keys[0].Value.X, keys[keys.Count - 1].Value.X);

		/// <summary>The curve's y at x; past the last key it holds (Clamp) or starts over (Loop).</summary>
		public float Evaluate(float x)
		{
			if (keys.Count == 0) return 0;
			var first = keys[0].Value; var last = keys[keys.Count - 1].Value;
			if (AfterWrapMode == CurveWrapMode.Loop && x > last.X && last.X > first.X)
				x = first.X + (x - first.X) % (last.X - first.X);
			if (x <= first.X) return first.Y;
			if (x >= last.X) return last.Y;
			int i = keys.FindIndex(k => k.Value.X > x);
			var a = keys[i - 1]; var b = keys[i];
			float t = (x - a.Value.X) / (b.Value.X - a.Value.X);
			switch (a.Interpolation)
			{
				case CurveInterpolation.Constant: return a.Value.Y;
				case CurveInterpolation.Cubic: t = t * t * (3 - 2 * t); break;
			}
			return a.Value.Y + (b.Value.Y - a.Value.Y) * t;
		}

		public IEnumerator<Key> GetEnumerator() => keys.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
