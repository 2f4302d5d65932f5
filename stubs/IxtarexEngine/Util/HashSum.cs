// Stand-in for the engine's Ixtarex.Util.HashSum: one hash combined from several values, to tell when baked data is out of date.
using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	public struct HashSum : IEquatable<HashSum>
	{
		private readonly int mValue;

		private HashSum(int value) { mValue = value; }

		public static readonly HashSum Default = new HashSum(17);

		public HashSum Add(object value) => new HashSum(unchecked(mValue * 31 + (value?.GetHashCode() ?? 0)));

		public static HashSum FromObject(object value) => Default.Add(value);

		public static HashSum FromObjects(params object[] values)
		{
			HashSum sum = Default;
			foreach (object value in values)
				sum = sum.Add(value);
			return sum;
		}

		public static HashSum FromEnumerable<T>(IEnumerable<T> items, Func<T, HashSum> hash)
		{
			HashSum sum = Default;
			foreach (T item in items)
				sum = sum.Add(hash(item).mValue);
			return sum;
		}

		public static explicit operator int(HashSum sum) => sum.mValue;

		public bool Equals(HashSum other) => mValue == other.mValue;
		public override bool Equals(object obj) => obj is HashSum other && Equals(other);
		public override int GetHashCode() => mValue;
		public static bool operator ==(HashSum a, HashSum b) => a.mValue == b.mValue;
		public static bool operator !=(HashSum a, HashSum b) => a.mValue != b.mValue;
	}
}
