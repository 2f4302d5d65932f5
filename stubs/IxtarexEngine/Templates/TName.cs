// Stand-in for the engine's Ixtarex.Templates.TName: the name of a template node, and where the name came from.
using System;

namespace Ixtarex.Templates
{
	public enum TNameType { Value, ColladaName, Child, Component }

	public struct TName : IEquatable<TName>
	{
		public TName(string name, TNameType type) { Name = name; Type = type; }

		public string Name { get; }
		public TNameType Type { get; }

		public static TName ChildName(string name) => new TName(name, TNameType.Child);

		/// <summary>The name of a property value.</summary>
		public static TName PropertyName(string name) => new TName(name, TNameType.Value);

		public static implicit operator TName(string name) => new TName(name, TNameType.Value);

		/// <summary>Names compare by their text.</summary>
		public static bool operator ==(TName a, TName b) => a.Name == b.Name;
		public static bool operator !=(TName a, TName b) => a.Name != b.Name;
		public bool Equals(TName o) => Name == o.Name;
		public override bool Equals(object obj) => obj is TName n && Equals(n);
		public override int GetHashCode() => Name?.GetHashCode() ?? 0;
		public override string ToString() => Name;
	}
}
