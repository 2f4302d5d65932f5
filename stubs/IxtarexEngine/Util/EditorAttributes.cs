// Stand-in for the engine's property attributes in Ixtarex.Util (how an editor shows and checks a property).
using System;

namespace Ixtarex.Util
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class ChoiceAttribute : Attribute
	{
		public ChoiceAttribute(string valuesMember) { ValuesMember = valuesMember; }
		public string ValuesMember { get; }
		/// <summary>Values besides the choices may be typed in.</summary>
		public bool Editable { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class FileNameAttribute : Attribute
	{
		public FileNameAttribute(string description, string filter) { Description = description; Filter = filter; }
		public string Description { get; }
		public string Filter { get; }
		public bool MustExist { get; set; } = true;
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class AllowNullAttribute : Attribute
	{
		public AllowNullAttribute(bool allow = true) { Allow = allow; }
		public bool Allow { get; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class AllowEmptyAttribute : Attribute
	{
		public AllowEmptyAttribute(bool allow = true) { Allow = allow; }
		public bool Allow { get; }
	}

	/// <summary>The property that names its node.</summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = true)]
	public class NodeNameAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class VisibleIfAttribute : Attribute
	{
		public VisibleIfAttribute(string condition) { Condition = condition; }
		public string Condition { get; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class VisibleIfNotAttribute : Attribute
	{
		public VisibleIfNotAttribute(string condition) { Condition = condition; }
		public string Condition { get; }
	}

	/// <summary>A property the editor's data bridge does not carry.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class DataBridgeTransientAttribute : Attribute { }

	/// <summary>A method an editor offers as a command (under the name given, else its own).</summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true)]
	public class VerbAttribute : Attribute
	{
		public VerbAttribute() { }
		public VerbAttribute(string name) { Name = name; }
		public string Name { get; }
		public bool ShowInContext { get; set; } = true;
	}

	/// <summary>A float an editor shows as a radius.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class RadiusAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class AllowLockedEditAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class ScaleVectorAttribute : Attribute { }

	/// <summary>Keeps a member from being stripped by the linker.</summary>
	[AttributeUsage(AttributeTargets.All, Inherited = false)]
	public class PreserveAttribute : Attribute
	{
		public bool AllMembers;
		public bool Conditional;
	}

	/// <summary>A system created only after the given system.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class DependsOnAttribute : Attribute
	{
		public DependsOnAttribute(Type type) { Type = type; }
		public Type Type { get; }
	}

	/// <summary>Bounds of a value, given as numbers or as the names of the members that hold them.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(double min, double max) { Min = min; Max = max; }
		public RangeAttribute(string minMember, string maxMember) { MinMember = minMember; MaxMember = maxMember; }
		public double Min { get; }
		public double Max { get; }
		public string MinMember { get; }
		public string MaxMember { get; }
	}

	/// <summary>The value is edited as a colour.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class ColorAttribute : Attribute
	{
		public ColorAttribute() { }
		public ColorAttribute(bool hasAlpha) { HasAlpha = hasAlpha; }
		public bool HasAlpha { get; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class EnabledIfAttribute : Attribute
	{
		public EnabledIfAttribute(string condition) { Condition = condition; }
		public string Condition { get; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class InspectorAttribute : Attribute
	{
		public InspectorAttribute(string group, string description) { Group = group; Description = description; }
		public string Group { get; }
		public string Description { get; }
	}

	/// <summary>The property names a sound (its label).</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class SoundAttribute : Attribute { }
}
