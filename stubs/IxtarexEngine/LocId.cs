// Stand-in for the engine's localization key (Ixtarex.Engine.LocId): the key of a text in the language tables.
using System;

namespace Ixtarex.Engine
{
	public struct LocId : IEquatable<LocId>
	{
		public LocId(string key) { Key = key; }

		public string Key { get; }

		public bool Valid => !string.IsNullOrEmpty(Key);

		public static implicit operator LocId(string key) => new LocId(key);

		public static implicit operator string(LocId id) => id.Key;

		public static bool operator ==(LocId a, LocId b) => a.Key == b.Key;

		public static bool operator !=(LocId a, LocId b) => a.Key != b.Key;

		public bool Equals(LocId other) => Key == other.Key;

		public override bool Equals(object obj) => obj is LocId other && Equals(other);

		public override int GetHashCode() => Key?.GetHashCode() ?? 0;

		public override string ToString() => Key;
	}
}
