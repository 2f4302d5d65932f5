// Stand-in for the engine's template attributes (Ixtarex.Templates): marks on properties that the template reader/writer reads.
using System;

namespace Ixtarex.Templates
{
	/// <summary>A property the templates neither read nor write.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class TemplateIgnoreAttribute : Attribute
	{
		public TemplateIgnoreAttribute() : this(true) { }
		public TemplateIgnoreAttribute(bool ignore) { Ignore = ignore; }
		public bool Ignore { get; }
	}

	/// <summary>A property whose template value is applied after the named property's.</summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
	public class TemplatePropertyDependencyAttribute : Attribute
	{
		public TemplatePropertyDependencyAttribute(string propertyName) { PropertyName = propertyName; }
		public string PropertyName { get; }
	}
}
