// Stand-in for the engine's Ixtarex.Templates.ClassType: a type as templates name it.
using System;

namespace Ixtarex.Templates
{
	public struct ClassType : IEquatable<ClassType>
	{
		public ClassType(Type type)
		{
			Type = type;
		}

		public Type Type { get; private set; }

		public string Name { get { return Type?.FullName; } }

		public bool Equals(ClassType other) { return Type == other.Type; }
		public override bool Equals(object obj) { return obj is ClassType c && Equals(c); }
		public override int GetHashCode() { return Type == null ? 0 : Type.GetHashCode(); }
		public override string ToString() { return Name; }
	}
}
