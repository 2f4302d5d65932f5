// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Display.Stage: the root of a display list. It keeps
// the objects that advance each frame and finds the object under a point.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Stage : DisplayObjectContainer
	{
		readonly List<DisplayObject> advancing = new List<DisplayObject>();
		Rectangle globalViewport = new Rectangle(0, 0, 0, 0);

		/// <summary>The component that shows this stage, if any.</summary>
		public SWFComponent Component { get; private set; }

		public World World { get { return Component?.World; } }

		public event EventHandler StageResized;

		public Stage() : this(null)
		{
		}

		public Stage(SWFComponent component)
		{
			Component = component;
			Name = "stage";
			Stage = this;
		}

		/// <summary>The screen area that the stage covers, in pixels.</summary>
		public Rectangle GlobalViewport { get { return globalViewport; } }

		/// <summary>The size of the screen area in the stage's own (scaled) space.</summary>
		public Vector2 LocalViewportSize
		{
			get
			{
				Rectangle viewport = LocalViewport;
				return new Vector2(viewport.Width, viewport.Height);
			}
		}

		public void Resize(float width, float height)
		{
			if (globalViewport.Width == width && globalViewport.Height == height)
				return;
			globalViewport = new Rectangle(0, 0, width, height);
			StageResized?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Advances every object that asks for it.</summary>
		public void DoAdvance(ref TimeSpan dt)
		{
			foreach (DisplayObject obj in advancing.ToArray())
			{
				if (obj.Advancing)
					obj.Advance(ref dt);
			}
		}

		internal void OnHierarchyChanged(DisplayObject obj, bool added)
		{
		}

		internal void OnDisplayObjectAdvancingStatusChanged(DisplayObject obj, bool isAdvancing)
		{
			advancing.Remove(obj);
			if (isAdvancing)
				advancing.Add(obj);
		}

		/// <summary>The topmost touchable object under a point in global (screen) space, or null.</summary>
		public DisplayObject GetObjectUnderPoint(Vector2 globalPos)
		{
			return GetTopMost(GlobalToLocal(globalPos));
		}

		public override void Dispose()
		{
			advancing.Clear();
			base.Dispose();
		}
	}
}
