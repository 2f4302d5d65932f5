/*
 * Marks a component class with a category/name path plus hidden and promote flags; promote
 * defaults to true.
 */
using System;

namespace Ixtarex.Engine
{
	public class ComponentAttribute : Attribute
	{
		public string CategoryAndName { get; private set; }
		public bool Hidden { get; private set; }
		public string DefaultIcon { get; private set; }

		public ComponentAttribute(string categoryAndName, bool hidden = false, bool createByDefault = false, bool promote = true)
		{
			CategoryAndName = categoryAndName;
			Hidden = hidden;
			Promote = promote;
		}

		public ComponentAttribute() { }

		public bool Promote { get; private set; } = true;
		/// <summary>
		/// Alias with a public setter, so the path can be given as a named argument with the
		/// parameterless constructor.
		/// </summary>
		public string InstanceClassName { get => CategoryAndName; set => CategoryAndName = value; }
		public bool GenerateSampleXml { get; set; }
	}
}
