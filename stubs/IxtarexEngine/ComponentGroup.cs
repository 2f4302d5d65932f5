// Stand-in for the engine's Ixtarex.Engine.ComponentGroup: the components of one type in a world, telling its listeners
// of each one added to the world. One group a type and world.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public class ComponentGroup
	{
		static readonly ConditionalWeakTable<World, Dictionary<Type, ComponentGroup>> sGroups = new ConditionalWeakTable<World, Dictionary<Type, ComponentGroup>>();

		ComponentGroup(World world, Type type)
		{
			Type = type;
			world.AnyComponentAdded += (sender, e) =>
			{
				if (e.Component != null && type.IsInstanceOfType(e.Component))
					ComponentAdded?.Invoke(e.Component, this);
			};
		}

		public Type Type { get; }

		public event Action<Component, ComponentGroup> ComponentAdded;

		public static ComponentGroup Get(World world, Type type)
		{
			var groups = sGroups.GetOrCreateValue(world);
			if (!groups.TryGetValue(type, out var group))
				groups[type] = group = new ComponentGroup(world, type);
			return group;
		}
	}
}
