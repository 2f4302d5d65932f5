// Stand-in for the engine's Ixtarex.Engine.AnimationCullerComponent: culling of animations out of view.
using System;

namespace Ixtarex.Engine
{
	public class AnimationCullerComponent : Component
	{
		/// <summary>Whether animated objects get a culler.</summary>
		public static bool AnimationCullerEnabled { get; set; }
	}
}
