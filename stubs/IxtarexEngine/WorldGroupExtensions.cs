// Stand-in for the engine's group queries on Ixtarex.Engine.World: the group of a component type, and the components of
// a group.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	public static class WorldGroupExtensions
	{
		public static ComponentGroup GetGroup(this World world, Type type, ComponentGroupOptions options) => ComponentGroup.Get(world, type);

		public static IEnumerable<Component> EnumerateGroupComponents<T>(this World world, World.ComponentGroup<T> group) where T : class
			=> group.Components.OfType<Component>();
	}
}
