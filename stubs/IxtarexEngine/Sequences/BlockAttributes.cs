// Stand-in for the engine's sequence block attributes (Ixtarex.Sequences): a class usable as a block, a property shown on it.
using System;

namespace Ixtarex.Sequences
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class SequenceBlockAttribute : Attribute
	{
		public SequenceBlockAttribute(string name, string category) { Name = name; Category = category; }
		public string Name { get; }
		public string Category { get; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class BlockPropertyAttribute : Attribute { }

	/// <summary>A property shown as a parameter connection of its block.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class BlockParameterAttribute : Attribute
	{
		public bool AllowImmediate { get; set; } = true;
		public bool AllowConnection { get; set; } = true;
		public bool DefaultConnectionVisibility { get; set; }
		/// <summary>The connection's name (the property's own name when null).</summary>
		public string Name { get; set; }
	}

	/// <summary>A property shown as a result connection of its block.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class BlockResultAttribute : Attribute
	{
		/// <summary>The connection's name (the property's own name when null).</summary>
		public string Name { get; set; }
	}
}
