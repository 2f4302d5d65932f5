// Stand-in for the engine's Ixtarex.Aspects namespace: fast member access by token (IFastAccess), its key and attribute.
using System;

namespace Ixtarex.Aspects
{
	/// <summary>Reads and writes a member by the token its class hands out for a FastTokenKey.</summary>
	public interface IFastAccess
	{
		// a class that weaves only one side keeps the other as this default
		void SetFastValue(int token, int level, object value) => throw new FastAccessException(token);
		object GetFastValue(int token, int level) => throw new FastAccessException(token);
	}

	/// <summary>A class whose members are reached through IFastAccess.</summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class FastAccessAttribute : Attribute { }

	/// <summary>Names a member: "[assembly]Full.Type.Name" and the member name.</summary>
	public struct FastTokenKey : IEquatable<FastTokenKey>
	{
		public readonly string TypeKey;
		public readonly string MemberName;

		public FastTokenKey(string typeKey, string memberName) { TypeKey = typeKey; MemberName = memberName; }

		public bool Equals(FastTokenKey o) => TypeKey == o.TypeKey && MemberName == o.MemberName;
		public override bool Equals(object obj) => obj is FastTokenKey k && Equals(k);
		public override int GetHashCode() => HashCode.Combine(TypeKey, MemberName);
		public override string ToString() => TypeKey + "." + MemberName;
	}

	public class FastAccessException : Exception
	{
		public FastAccessException(int token) : base("Unknown fast access token " + token) { Token = token; }
		public int Token { get; }
	}
}
