// Stand-in for the engine's Ixtarex.Engine.Time (a span of game time, kept in seconds).
using System;

namespace Ixtarex.Engine
{
	public struct Time : IEquatable<Time>, IComparable<Time>
	{
		public float Seconds;

		public Time(float seconds) { Seconds = seconds; }

		public static readonly Time Zero = new Time(0);

		public float Milliseconds => Seconds * 1000f;
		public static Time FromSeconds(float seconds) => new Time(seconds);
		public static Time FromMilliseconds(float ms) => new Time(ms / 1000f);

		public static implicit operator Time(TimeSpan span) => new Time((float)span.TotalSeconds);
		public static implicit operator TimeSpan(Time t) => TimeSpan.FromSeconds(t.Seconds);

		public static Time operator +(Time a, Time b) => new Time(a.Seconds + b.Seconds);
		public static Time operator -(Time a, Time b) => new Time(a.Seconds - b.Seconds);
		public static Time operator *(Time a, float s) => new Time(a.Seconds * s);
		public static Time operator /(Time a, float s) => new Time(a.Seconds / s);
		public static float operator /(Time a, Time b) => a.Seconds / b.Seconds;
		public static bool operator <(Time a, Time b) => a.Seconds < b.Seconds;
		public static bool operator >(Time a, Time b) => a.Seconds > b.Seconds;
		public static bool operator <=(Time a, Time b) => a.Seconds <= b.Seconds;
		public static bool operator >=(Time a, Time b) => a.Seconds >= b.Seconds;
		public static bool operator ==(Time a, Time b) => a.Seconds == b.Seconds;
		public static bool operator !=(Time a, Time b) => a.Seconds != b.Seconds;

		public int CompareTo(Time o) => Seconds.CompareTo(o.Seconds);
		public bool Equals(Time o) => Seconds == o.Seconds;
		public override bool Equals(object obj) => obj is Time t && Equals(t);
		public override int GetHashCode() => Seconds.GetHashCode();
		public override string ToString() => Seconds + "s";
	}
}
