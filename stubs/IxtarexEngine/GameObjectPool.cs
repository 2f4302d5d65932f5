// Stand-in for the engine's Ixtarex.Engine.GameObjectPool: instances of one template kept for reuse.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	public class GameObjectPool
	{
		public class PoolInstancingOptions
		{
			public bool SuspendCreate { get; set; }
		}

		static readonly ConditionalWeakTable<GameObject, GameObjectPool> owners = new ConditionalWeakTable<GameObject, GameObjectPool>();
		readonly Stack<GameObject> free = new Stack<GameObject>();
		readonly World world;

		public GameObjectPool(World world, TObject template)
		{
			this.world = world;
			Template = template;
		}

		public TObject Template { get; }
		/// <summary>Instances of the template always come from the pool.</summary>
		public bool Mandatory { get; set; }

		/// <summary>A free instance (or a new one) placed at position; it is created by the caller unless asked to be suspended.</summary>
		public GameObject Spawn(Vector3 position, Quaternion? rotation, PoolInstancingOptions options)
		{
			GameObject go;
			if (free.Count > 0)
			{
				go = free.Pop();
				go.Uncreate();
			}
			else
			{
				var context = world.CreateTemplateContext();
				context["CreateOptions"] = CreateOptions.SuspendCreate;
				go = Template.ToObject<GameObject>(context);
				go.SetFlag(GameObject.FlagsType.Pooled, true);
				owners.Add(go, this);
			}
			go.LocalPosition = position;
			if (rotation != null) go.LocalRotation = rotation.Value;
			return go;
		}

		/// <summary>Takes a pooled instance back: it is stopped, detached and kept for the next Spawn.</summary>
		public static void Unspawn(GameObject go)
		{
			if (!owners.TryGetValue(go, out var pool))
				throw new InvalidOperationException(go + " is not pooled");
			go.OnStop();
			go.Parent = null;
			pool.free.Push(go);
		}
	}
}
