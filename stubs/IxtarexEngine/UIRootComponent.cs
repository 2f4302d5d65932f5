// Stand-in for the engine's Ixtarex.Engine.UIRootComponent: the root of a UI display list.
using System;

namespace Ixtarex.Engine
{
	public class UIRootComponent : Component
	{
		/// <summary>Full name of the class that the root of the display list is made from.</summary>
		public string RootClassName { get; set; }

		/// <summary>The root of the display list, once made.</summary>
		protected Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer root;

		/// <summary>
		/// The root is made when the component is created and dropped when it is destroyed; it advances each update.
		/// It is an instance of RootClassName (a class of the game's assemblies), named "root_" + the game object's
		/// name, and is put on the stage of the SWF component.
		/// </summary>
		protected internal virtual void CreateRoot()
		{
			if (string.IsNullOrEmpty(RootClassName))
				return;
			Type type = ComponentAssemblies.FindType(RootClassName) ?? throw new TypeLoadException("No root class " + RootClassName);
			root = (Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer)Activator.CreateInstance(type, true);
			root.Name = "root_" + GameObject.Name;
			FindSWFComponent()?.Stage?.AddChild(root);
		}

		/// <summary>The root leaves the stage and is disposed.</summary>
		internal virtual void DestroyRoot()
		{
			if (root == null)
				return;
			root.Parent?.RemoveChild(root);
			root.Dispose();
			root = null;
		}

		protected virtual void Advance() { }

		/// <summary>The SWF component this root belongs to.</summary>
		protected virtual SWFComponent FindSWFComponent() => GameObject.GetComponent<SWFComponent>();

		/// <summary>Raised once the root of the display list is made, and once it is dropped.</summary>
		public event EventHandler RootCreated;
		public event EventHandler RootDestroyed;

		protected override void OnCreate()
		{
			base.OnCreate();
			CreateRoot();
			RootCreated?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnDestroy()
		{
			DestroyRoot();
			RootDestroyed?.Invoke(this, EventArgs.Empty);
			base.OnDestroy();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			Advance();
		}
	}
}
