// Stand-in for the engine's Ixtarex.Engine.UI.VFX namespace: effects shown inside the Flash UI. An effect
// is a display object with its playback settings and the scene object that plays it (an object with an
// animator, in the manager's world); its effect file is not loaded. The manager makes them and destroys them.
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.VFX
{
	public class VFX : DisplayObjectContainer
	{
		public VFX(string path, GameObject gameObject)
		{
			Path = path;
			GameObject = gameObject;
			AnimatorComponent = gameObject?.AddComponent(typeof(AnimatorComponent)) as AnimatorComponent;
		}

		public string Path { get; private set; }
		public GameObject GameObject { get; private set; }
		public AnimatorComponent AnimatorComponent { get; private set; }
		public bool Loop { get; set; }
		public float UniformScale { get; set; } = 1;
		/// <summary>Playback time in seconds.</summary>
		public float Time { get; set; }
	}

	public class VFXManager
	{
		public enum ReleaseMode
		{
			SYSTEM,
			MANUAL,
		}

		readonly List<VFX> instances = new List<VFX>();

		public VFXManager(World world)
		{
			World = world;
		}

		public World World { get; private set; }

		public IReadOnlyList<VFX> Instances { get { return instances; } }

		public VFX GetInstance(string path, ReleaseMode mode)
		{
			VFX vfx = new VFX(path, World?.CreateObject(null, System.IO.Path.GetFileNameWithoutExtension(path)));
			instances.Add(vfx);
			return vfx;
		}

		public void Destroy()
		{
			foreach (VFX vfx in instances)
			{
				vfx.Parent?.RemoveChild(vfx);
				vfx.Dispose();
				vfx.GameObject?.Destroy();
			}
			instances.Clear();
		}
	}
}
