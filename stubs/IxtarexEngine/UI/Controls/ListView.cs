// Stand-in for the engine's Ixtarex.Engine.UI.Controls.ListView: shows ItemCount items, one display object
// of the item type per data index, created in a holder and filled by the ItemData listeners.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls
{
	public class ListView : List
	{
		protected readonly Type itemType;
		protected int itemCount;
		protected readonly List<int> selectedIndexes = new List<int>();
		protected readonly Sprite holder = new Sprite { Name = "holder" };
		readonly List<DisplayObject> items = new List<DisplayObject>();

		public event ItemDataDelegate ItemData;
		public event ItemDataDelegate ItemDisposed;
		public event ItemDataDelegate ItemSelect;
		public event ItemDataDelegate ItemDeselect;
		public event ItemDataDelegate ItemTap;
		public event ItemDataDelegate ItemHold;
		public event ItemDataDelegate ItemTouchEnd;

		public ListView(Type itemType)
		{
			this.itemType = itemType;
			AddChild(holder);
		}

		public int MaxSelectableItems { get; set; }

		public IReadOnlyList<int> SelectedIndexes { get { return selectedIndexes; } }

		/// <summary>The one selected index, or -1; setting it selects only that index.</summary>
		public int SelectedIndex
		{
			get { return selectedIndexes.Count > 0 ? selectedIndexes[0] : -1; }
			set
			{
				selectedIndexes.Clear();
				if (value >= 0)
					selectedIndexes.Add(value);
			}
		}

		/// <summary>Asks the ItemData listeners to fill the item of that data index again.</summary>
		public void RefreshItemAtIndex(int index)
		{
			DisplayObject item = GetItemByDataIndex(index);
			if (item != null)
				ItemData?.Invoke(this, new ListViewItemEventArgs(index, item));
		}

		/// <summary>Builds one item per data index, then places them.</summary>
		protected virtual void OnItemCountSet()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				DisplayObject old = items[i];
				items.RemoveAt(i);
				holder.RemoveChild(old);
				ItemDisposed?.Invoke(this, new ListViewItemEventArgs(i, old));
				old.Dispose();
			}
			for (int i = 0; i < itemCount; i++)
			{
				DisplayObject item = (DisplayObject)Activator.CreateInstance(itemType);
				items.Add(item);
				holder.AddChild(item);
				HookItem(item);
				ItemData?.Invoke(this, new ListViewItemEventArgs(i, item));
			}
			PositionElements();
		}

		void HookItem(DisplayObject item)
		{
			InteractiveObject touchable = item as InteractiveObject;
			if (touchable == null)
				return;
			touchable.TouchTap += (sender, e) => OnItemTapped(item);
			touchable.TouchHold += (sender, e) => Raise(ItemHold, item);
			touchable.TouchEnd += (sender, e) => Raise(ItemTouchEnd, item);
		}

		void OnItemTapped(DisplayObject item)
		{
			int index = items.IndexOf(item);
			if (index < 0)
				return;
			if (selectedIndexes.Contains(index))
			{
				selectedIndexes.Remove(index);
				Raise(ItemDeselect, item);
			}
			else
			{
				foreach (int old in selectedIndexes.ToArray())
				{
					selectedIndexes.Remove(old);
					Raise(ItemDeselect, items[old]);
				}
				selectedIndexes.Add(index);
				Raise(ItemSelect, item);
			}
			Raise(ItemTap, item);
		}

		void Raise(ItemDataDelegate handler, DisplayObject item)
		{
			int index = items.IndexOf(item);
			if (index >= 0)
				handler?.Invoke(this, new ListViewItemEventArgs(index, item));
		}

		/// <summary>Stacks the items top to bottom.</summary>
		protected virtual void PositionElements()
		{
			float y = 0;
			foreach (DisplayObject item in items)
			{
				item.X = 0;
				item.Y = y;
				y += item.Height;
			}
		}

		protected IReadOnlyList<DisplayObject> Items { get { return items; } }

		public DisplayObject[] GetDisplayedItems()
		{
			return items.ToArray();
		}

		public DisplayObject GetItemByDataIndex(int index)
		{
			return index >= 0 && index < items.Count ? items[index] : null;
		}

		public int GetItemIndex(DisplayObject item)
		{
			return items.IndexOf(item);
		}
	}

	public static class ListItemsExtensions
	{
		/// <summary>The box around the items, in the space of their parent (or of space when given).</summary>
		public static Rectangle GetAlignmentBounds(this IEnumerable<DisplayObject> items, DisplayObject space = null)
		{
			Rectangle bounds = Rectangle.Invalid;
			foreach (DisplayObject item in items)
				bounds = bounds.Union(space == null ? item.WorldBounds : item.GetBounds(space));
			return bounds;
		}
	}
}
