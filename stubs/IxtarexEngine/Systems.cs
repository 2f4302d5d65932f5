// Stand-in for the engine's graphics and Collada systems (Ixtarex.Engine): nothing is drawn; Collada files (the engine's
// binary scenes) are not read here, so no database is ever loaded: its handle is zero, which callers take as not loaded.
using System;

namespace Ixtarex.Engine
{
	public class GraphicsSystem : ISystem
	{
		/// <summary>The state of a render pass being begun: the technique its materials are drawn with.</summary>
		public class RenderPassState
		{
			public string MaterialTechniqueMap { get; set; }
		}

		void ISystem.OnCreate() { }
		void ISystem.OnUpdate(double dt) { }
		void ISystem.OnDestroy() { }
	}

	public class ColladaManager : ISystem
	{
		/// <summary>The native database of the file: none is loaded here (zero).</summary>
		public IntPtr GetDatabase(string fileName, IntPtr factory) => IntPtr.Zero;

		void ISystem.OnCreate() { }
		void ISystem.OnUpdate(double dt) { }
		void ISystem.OnDestroy() { }
	}
}
