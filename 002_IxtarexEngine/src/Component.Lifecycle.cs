/*
 * Declares the status bits and the virtual hooks that subclasses override, and derives Active from
 * the other bits. Active holds only while Created, Enabled and the owning GameObject's Active are
 * all true. When it flips, the activate or deactivate delegate runs, the world is told, and
 * Changed is raised.
 */
using Ixtarex.Templates;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	partial class Component
	{
		/// <summary>
		/// Each value is one bit of a byte, so the six states combine freely in one field.
		/// </summary>
		[Flags]
        public enum StatusFlags : byte
		{
			Enabled = 1 << 0,
			Active = 1 << 1,
			Started = 1 << 2,
			PostStarted = 1 << 3,
			Created = 1 << 4,
			Destroyed = 1 << 5,
		}

		[TemplateIgnore]
		public bool Active => GetStatus(StatusFlags.Active);

		[TemplateIgnore]
		public bool Created => GetStatus(StatusFlags.Created);

		public bool Started => GetStatus(StatusFlags.Started);

		public bool Destroyed => GetStatus(StatusFlags.Destroyed);

		internal void UpdateActive()
		{
			// The old value is read first so handlers fire only on a real transition; two calls in
			// a row fire at most once.
			var active = GetStatus(StatusFlags.Active);

			// GameObject is read here, so the component needs an owner when this runs.
			SetStatus(StatusFlags.Active, GetStatus(StatusFlags.Created) && GetStatus(StatusFlags.Enabled) && GameObject.Active);

			if (active != GetStatus(StatusFlags.Active))
				OnActiveChanged();
		}

		private void OnActiveChanged()
		{
			if (GetStatus(StatusFlags.Active))
			{
				Events.Activate(this);
				World.OnComponentActiveChanged(this);
			}
			else
			{
				Events.Deactivate(this);
				World.OnComponentActiveChanged(this);
			}
			OnChanged();
		}

		public virtual void OnStart() { }

		public virtual void OnPostStart() { }

		public virtual void OnStop() { }

		protected virtual void OnCreate() { }

		protected virtual void OnDestroy() { }

		public virtual void OnActivate() { }

		public virtual void OnDeactivate() { }

		public virtual void OnEditorUpdate() { }

		public virtual void OnUpdate() { }

		public virtual void OnConstantUpdate() { }

		public virtual void OnPhysicsUpdate() { }
		
		public virtual void OnPostUpdate() { }

		public virtual void OnBeforeRender(RenderInfo renderInfo) { }

		public virtual void OnRender(RenderInfo renderInfo) { }

		public virtual void OnPostRender(RenderInfo renderInfo) { }

		internal virtual void OnBeginRenderLayer(RenderInfo renderInfo) { }

		internal virtual void OnEndRenderLayer(RenderInfo renderInfo) { }

		/// <summary>
		/// Shared logger returned by Log for every component; it is built with no component.
		/// </summary>
		private static Ixtarex.Engine.Component.ComponentLog empty = new ComponentLog(null);
	}
}
