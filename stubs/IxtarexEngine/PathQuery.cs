// Stand-in for the engine's Ixtarex.Engine.PathQuery and PropertyReference: a path to objects, components and properties,
// read from a starting object or component. Form: "A/B" children by name from the start ("/" first: from the scene root,
// ".." the parent, "." or "" the start itself), then ":Comp" a component by name, then ".Prop" a property.
// From a component, a path without ':' names a property of that component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Engine
{
	public enum PathObjectType { Object, Component, Property }

	public class PathQuery
	{
		readonly string objectPath;
		readonly string componentName;
		readonly string propertyName;

		public PathQuery(string path)
		{
			Path = path ?? "";
			var colon = Path.IndexOf(':');
			if (colon < 0)
			{
				objectPath = Path;
			}
			else
			{
				objectPath = Path.Substring(0, colon);
				var rest = Path.Substring(colon + 1);
				var dot = rest.IndexOf('.');
				componentName = dot < 0 ? rest : rest.Substring(0, dot);
				propertyName = dot < 0 ? null : rest.Substring(dot + 1);
			}
		}

		public string Path { get; }

		public PathObjectType Target => propertyName != null ? PathObjectType.Property : componentName != null ? PathObjectType.Component : PathObjectType.Object;

		/// <summary>Whether the path, read from that kind of start, reaches that kind of target.</summary>
		public bool IsSupported(PathObjectType start, PathObjectType target)
		{
			if (start == PathObjectType.Component && target == PathObjectType.Property)
				return componentName == null ? objectPath.Length > 0 && !objectPath.Contains("/") : propertyName != null;
			return start == PathObjectType.Object && Target == target;
		}

		public IEnumerable<GameObject> FindObjects(GameObject start)
		{
			var current = start;
			var parts = objectPath.Split('/');
			int i = 0;
			if (objectPath.StartsWith("/"))
			{
				while (current.Parent != null) current = current.Parent;
				i = 1;
			}
			for (; i < parts.Length; i++)
			{
				var p = parts[i];
				if (p == "" || p == ".") continue;
				current = p == ".." ? current.Parent : current.GetChildByName(p);
				if (current == null) return Enumerable.Empty<GameObject>();
			}
			return new[] { current };
		}

		public IEnumerable<Component> FindComponents(GameObject start)
			=> FindObjects(start).SelectMany(o => o.Components.Where(c => c.Name == componentName));

		public IEnumerable<PropertyReference> FindProperties(Component start)
		{
			if (componentName == null)
				return new[] { new PropertyReference(start, objectPath.TrimStart('.')) }.Where(r => r.MemberInfo != null);
			return FindComponents(start.GameObject).Select(c => new PropertyReference(c, propertyName)).Where(r => r.MemberInfo != null);
		}
	}

	/// <summary>A property (or field) of an object, read and written by reflection.</summary>
	public class PropertyReference
	{
		public PropertyReference(object instance, string name)
		{
			Instance = instance;
			Name = name;
			var t = instance?.GetType();
			MemberInfo = (MemberInfo)t?.GetProperty(name, BindingFlags.Instance | BindingFlags.Public) ?? t?.GetField(name, BindingFlags.Instance | BindingFlags.Public);
		}

		public object Instance { get; }
		public string Name { get; }
		public MemberInfo MemberInfo { get; }
		public Type ValueType => MemberInfo is PropertyInfo p ? p.PropertyType : (MemberInfo as FieldInfo)?.FieldType;

		public object GetValue() => MemberInfo is PropertyInfo p ? p.GetValue(Instance) : ((FieldInfo)MemberInfo).GetValue(Instance);

		public void SetValue(object value)
		{
			if (MemberInfo is PropertyInfo p) p.SetValue(Instance, value);
			else ((FieldInfo)MemberInfo).SetValue(Instance, value);
		}
	}
}
