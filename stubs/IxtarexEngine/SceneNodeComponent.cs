// Stand-in for the engine's Ixtarex.Engine.SceneNodeComponent: a component with a native record (its scene node part),
// made by ConstructNative when the component is made, and freed when it is disposed.
using System;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public class SceneNodeComponent : Component, INativeReference, IDisposable
	{
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr SceneNodeComponent_Construct();

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		static extern void SceneNodeComponent_Destruct(IntPtr self);

		IntPtr self;
		bool isOwner;

		public SceneNodeComponent()
		{
			ConstructNative();
		}

		/// <summary>A component bound to an existing scene node (the node is made here when none is given).</summary>
		public SceneNodeComponent(IntPtr sceneNode) : this()
		{
			SceneNode = sceneNode;
		}

		public IntPtr SceneNode { get; }

		/// <summary>The render layer the node is drawn in.</summary>
		public int RenderingLayer { get; set; }

		protected virtual void ConstructNative() => InitSelf(SceneNodeComponent_Construct(), isOwner: true);

		protected void InitSelf(IntPtr handle, bool isOwner)
		{
			self = handle;
			this.isOwner = isOwner;
		}

		public IntPtr Self => self != IntPtr.Zero ? self : throw new ObjectDisposedException(GetType().Name);

		IntPtr INativeReference.Self => Self;

		protected event Action Disposing;

		/// <summary>The world box of the node: its object's world position, no extent.</summary>
		public virtual AxisBox3 WorldBoundingBox => new AxisBox3(GameObject.WorldPosition, GameObject.WorldPosition);

		public void Dispose()
		{
			if (self == IntPtr.Zero) return;
			Disposing?.Invoke();
			if (isOwner) SceneNodeComponent_Destruct(self);
			self = IntPtr.Zero;
		}

		protected static int __FastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => aca(fastTokenKey, level + 1);

		protected void SetFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);
		protected void SetFastValueBase(int token, int level, object value) => SetFastValue(token, level, value);
		protected object GetFastValueBase(int token, int level) => GetFastValue(token, level);

		protected object GetFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
	}
}
