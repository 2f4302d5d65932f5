// Stand-in for the engine's native-side value types and handles of Ixtarex.Engine: a particle system's animation schedule,
// and a Collada factory (the native object making a database's nodes).
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	[StructLayout(LayoutKind.Sequential)]
	public struct ParticleAnimationSchedule
	{
		public float StartTime;
		public float Duration;
		public int Loop;
	}

	public class ColladaFactory : INativeReference
	{
		public IntPtr Self { get; protected set; }
	}
}

namespace glitch.collada
{
	/// <summary>A channel of a Collada animation.</summary>
	public class SChannel
	{
		public enum Type { Position, Rotation, Scale, Visibility, Material, Weight }
	}
}

namespace glitch.scene
{
	/// <summary>How a scene node is culled.</summary>
	public enum E_CULLING_TYPE { EAC_OFF, EAC_FRUSTUM_BOX, EAC_ALWAYS_FAIL, ECT_ALWAYS_CULL, E_CCW, NONE }
}

namespace MonoTouch
{
	/// <summary>Marks a static method that native code calls back (needed by ahead-of-time builds; nothing here).</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(System.Type type) { Type = type; }
		public System.Type Type { get; }
	}
}
