// Stand-in for the engine's Ixtarex.Engine.BaseAnimatorComponent: the base of components that animate a scene node.
namespace Ixtarex.Engine
{
	public abstract class BaseAnimatorComponent : SceneNodeComponent
	{
		/// <summary>Told when an animation event fires: the animator's id, the event name and a value.</summary>
		public static System.Action<int, string, int> DispatchEventCallbackDelegate { get; set; }

		static int lastUid;
		readonly int uid = System.Threading.Interlocked.Increment(ref lastUid);

		/// <summary>This animator's id, unique in the process.</summary>
		protected int GetUid() => uid;

		static readonly System.Collections.Generic.Dictionary<int, System.WeakReference<BaseAnimatorComponent>> animators =
			new System.Collections.Generic.Dictionary<int, System.WeakReference<BaseAnimatorComponent>>();

		delegate void NativeEventCallback(System.IntPtr self, string name, int value);
		[System.Runtime.InteropServices.DllImport("nativeengine", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		static extern void BaseAnimatorComponent_SetDispatchEventCallback(NativeEventCallback callback);

		// Kept alive for the native side, which calls it with the native record of the animator whose event fired; an
		// exception of a handler is logged, as it can't go back through the native frame.
		static readonly NativeEventCallback nativeEvent = (self, name, value) =>
		{
			try
			{
				BaseAnimatorComponent animator = null;
				lock (animators)
					foreach (var reference in animators.Values)
						if (reference.TryGetTarget(out var a) && !a.Destroyed && ((INativeReference)a).Self == self) { animator = a; break; }
				if (animator != null) DispatchEventCallbackDelegate?.Invoke(animator.uid, name, value);
			}
			catch (System.Exception e) { Ixtarex.Log.Error(e.ToString()); }
		};

		static BaseAnimatorComponent()
		{
			DispatchEventCallbackDelegate = DispatchEvent;
			BaseAnimatorComponent_SetDispatchEventCallback(nativeEvent);
		}

		protected BaseAnimatorComponent()
		{
			lock (animators) animators[uid] = new System.WeakReference<BaseAnimatorComponent>(this);
		}

		/// <summary>Raised when an animation event of this animator fires (the end of a clip is "clipEnd"); the sender is its object.</summary>
		public event AnimatorEventHandler EventHandlers;

		/// <summary>Raises the event on the animator with that id, if it still exists.</summary>
		public static void DispatchEvent(int uid, string name, int value)
		{
			BaseAnimatorComponent animator = null;
			lock (animators)
				if (animators.TryGetValue(uid, out var reference)) reference.TryGetTarget(out animator);
			animator?.EventHandlers?.Invoke(animator.GameObject, new AnimatorEventArgs(name, value));
		}

		/// <summary>Binds the animators under the object to the model nodes loaded under it (no model nodes are loaded here).</summary>
		public static void UpdateAnimatorBindings(GameObject gameObject) { }

		protected static int GetFastAccessToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => aca(fastTokenKey, level + 1);
	}
}
