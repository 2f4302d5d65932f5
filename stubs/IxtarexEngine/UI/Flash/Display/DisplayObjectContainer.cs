// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer: a DisplayObject that
// holds an ordered list of children (index 0 drawn first).
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class DisplayObjectContainer : InteractiveObject
	{
		readonly List<DisplayObject> children = new List<DisplayObject>();

		public List<DisplayObject> Children { get { return children; } }

		public int NumChildren { get { return children.Count; } }

		/// <summary>Whether touches reach the children; when false the container takes them itself.</summary>
		public bool MouseChildren { get; set; } = true;

		public DisplayObject AddChild(DisplayObject child)
		{
			return AddChildAt(child, children.Count);
		}

		public DisplayObject AddChildAt(DisplayObject child, int index)
		{
			if (child == null)
				throw new ArgumentNullException(nameof(child));
			if (child.Parent != null)
				child.Parent.RemoveChild(child);
			index = System.Math.Max(0, System.Math.Min(index, children.Count));
			children.Insert(index, child);
			child.Parent = this;
			UpdateIndices();
			child.Stage = Stage;
			InvalidateCache();
			return child;
		}

		public DisplayObject RemoveChild(DisplayObject child)
		{
			int index = child == null ? -1 : children.IndexOf(child);
			return index < 0 ? null : RemoveChildAt(index);
		}

		public DisplayObject RemoveChildAt(int index)
		{
			if (index < 0 || index >= children.Count)
				return null;
			DisplayObject child = children[index];
			children.RemoveAt(index);
			child.Stage = null;
			child.Parent = null;
			child.cachedIndex = -1;
			UpdateIndices();
			InvalidateCache();
			return child;
		}

		public void RemoveAllChildren()
		{
			while (children.Count > 0)
				RemoveChildAt(children.Count - 1);
		}

		public bool Contains(DisplayObject child)
		{
			for (DisplayObject n = child; n != null; n = n.Parent)
			{
				if (object.ReferenceEquals(n, this))
					return true;
			}
			return false;
		}

		public DisplayObject GetChildAt(int index)
		{
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public DisplayObject GetChildByName(string name)
		{
			return children.Find(c => c.Name == name);
		}

		public int GetChildIndex(DisplayObject child)
		{
			return child == null ? -1 : children.IndexOf(child);
		}

		public void SetChildIndex(DisplayObject child, int index)
		{
			if (children.Remove(child))
			{
				children.Insert(System.Math.Max(0, System.Math.Min(index, children.Count)), child);
				UpdateIndices();
				InvalidateCache();
			}
		}

		/// <summary>Every descendant of type T, depth first.</summary>
		public IEnumerable<T> EnumerateAllChildren<T>() where T : DisplayObject
		{
			foreach (DisplayObject child in children.ToArray())
			{
				if (child is T t)
					yield return t;
				if (child is DisplayObjectContainer container)
				{
					foreach (T sub in container.EnumerateAllChildren<T>())
						yield return sub;
				}
			}
		}

		void UpdateIndices()
		{
			for (int i = 0; i < children.Count; i++)
				children[i].cachedIndex = i;
		}

		internal override void SetStage(Stage value)
		{
			base.SetStage(value);
			foreach (DisplayObject child in children.ToArray())
				child.Stage = value;
		}

		/// <summary>The union of the visible children's bounds in this container's space.</summary>
		public override Rectangle UpdateLocalBounds()
		{
			Rectangle bounds = Rectangle.Invalid;
			foreach (DisplayObject child in children)
			{
				if (child.Visible && !child.IsMask && child.LocalBounds.IsValid)
					bounds = bounds.Union(child.WorldBounds);
			}
			return bounds.IsValid ? bounds : new Rectangle();
		}

		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
			base.DoDisplay(renderHandler, displayParams);
			foreach (DisplayObject child in children.ToArray())
			{
				if (child.Visible && !child.IsMask)
					child.Display(displayParams);
			}
		}

		/// <summary>The topmost touchable object under a point given in this container's space.</summary>
		internal override DisplayObject GetTopMost(Vector2 localPos)
		{
			if (!Visible)
				return null;
			for (int i = children.Count - 1; i >= 0; i--)
			{
				DisplayObject child = children[i];
				if (!child.Visible || child.IsMask)
					continue;
				Vector2 childPos = child.Matrix.Inverse() * localPos;
				DisplayObject hit = child.GetTopMost(childPos);
				if (hit == null && child.CanHandleTouchEvents() && child.LocalBounds.IsValid && child.LocalBounds.Contains(childPos))
					hit = child;
				if (hit != null)
					return MouseChildren ? hit : this;
			}
			return null;
		}

		public override void Dispose()
		{
			foreach (DisplayObject child in children.ToArray())
				child.Dispose();
			RemoveAllChildren();
			base.Dispose();
		}
	}
}
