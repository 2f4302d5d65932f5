// Stand-in for the engine's Ixtarex.Engine.ComponentGroupTable: the groups a component type belongs to in a world
// (its type and each base type up to Component).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class ComponentGroupTable
	{
		static readonly ConcurrentDictionary<Type, ComponentGroupTable> tables = new ConcurrentDictionary<Type, ComponentGroupTable>();

		ComponentGroupTable(Type type)
		{
			var groups = new List<Type>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				groups.Add(t);
			Groups = groups;
		}

		public IReadOnlyList<Type> Groups { get; }

		public static ComponentGroupTable FromType(World world, Type type) => tables.GetOrAdd(type, t => new ComponentGroupTable(t));
	}
}
