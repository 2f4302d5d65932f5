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

		static readonly System.Collections.Generic.HashSet<string> sShaderDefines = new System.Collections.Generic.HashSet<string>();

		/// <summary>A define the shaders of materials made from now on are compiled with.</summary>
		public static void AddShaderDefine(string define) { lock (sShaderDefines) sShaderDefines.Add(define); }

		/// <summary>Whether meshes made from now on get a second vertex colour stream.</summary>
		public static bool NeedVertexColor1Stream { get; private set; }
		public static void SetNeedVertexColor1Stream(bool need) => NeedVertexColor1Stream = need;

		/// <summary>The effect that meshes' transform feedback is drawn with (none when null).</summary>
		public static string CustomHardwareTransformFeedbackEffect { get; private set; }
		public static void SetCustomHardwareTransformFeedbackeffect(string effectFile) => CustomHardwareTransformFeedbackEffect = effectFile;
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
