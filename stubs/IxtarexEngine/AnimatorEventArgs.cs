// Stand-in for the engine's Ixtarex.Engine.AnimatorEventArgs: an animation event (its name, such as "clipEnd", and a value).
using System;

namespace Ixtarex.Engine
{
	public class AnimatorEventArgs : EventArgs
	{
		public AnimatorEventArgs(string name, float value) { Name = name; Value = value; }
		public string Name { get; set; }
		public float Value { get; }
		/// <summary>The event's own arguments, as the animation declares them (none by default).</summary>
		public object Arguments { get; set; }
	}

	public delegate void AnimatorEventHandler(object sender, AnimatorEventArgs e);
}
