// Stand-in for the engine's Ixtarex.Engine.EmbeddedLightComponent: a light read from a Collada file.
using System;

namespace Ixtarex.Engine
{
	public class EmbeddedLightComponent : Component
	{
		/// <summary>The world direction the light shines: its object's front.</summary>
		public Vector3 Direction => GameObject.WorldRotation * Vector3.Front;
	}
}
