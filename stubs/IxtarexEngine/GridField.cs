// Stand-in for the engine's Ixtarex.Engine.GridField<T>: values on integer grid cells within bounds (grown as cells are
// set), enumerated row by row with x fastest; Changed is told after each change, or once at the end of an update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public struct GridFieldBounds
	{
		public int MinX, MinY, MaxX, MaxY;
		public bool Contains(int x, int y) => x >= MinX && x <= MaxX && y >= MinY && y <= MaxY;
	}

	public class GridField<T> : IEnumerable<T>
	{
		readonly Dictionary<(int, int), T> cells = new Dictionary<(int, int), T>();
		GridFieldBounds bounds = new GridFieldBounds { MinX = 0, MinY = 0, MaxX = -1, MaxY = -1 };
		int updating;
		bool changedWhileUpdating;

		public event EventHandler Changed;

		public GridFieldBounds Bounds => bounds;

		public T this[int x, int y]
		{
			get => cells.TryGetValue((x, y), out var v) ? v : default(T);
			set
			{
				if (!bounds.Contains(x, y))
				{
					bool empty = bounds.MaxX < bounds.MinX;
					bounds = empty ? new GridFieldBounds { MinX = x, MaxX = x, MinY = y, MaxY = y }
						: new GridFieldBounds { MinX = System.Math.Min(x, bounds.MinX), MaxX = System.Math.Max(x, bounds.MaxX), MinY = System.Math.Min(y, bounds.MinY), MaxY = System.Math.Max(y, bounds.MaxY) };
				}
				cells[(x, y)] = value;
				OnChanged();
			}
		}

		public void Reserve(GridFieldBounds reserved)
		{
			bounds = reserved;
			OnChanged();
		}

		public void Clear()
		{
			cells.Clear();
			bounds = new GridFieldBounds { MinX = 0, MinY = 0, MaxX = -1, MaxY = -1 };
			OnChanged();
		}

		public void BeginUpdate() => updating++;

		public void EndUpdate()
		{
			if (updating > 0 && --updating == 0 && changedWhileUpdating)
			{
				changedWhileUpdating = false;
				Changed?.Invoke(this, EventArgs.Empty);
			}
		}

		void OnChanged()
		{
			if (updating > 0) changedWhileUpdating = true;
			else Changed?.Invoke(this, EventArgs.Empty);
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (int y = bounds.MinY; y <= bounds.MaxY; y++)
				for (int x = bounds.MinX; x <= bounds.MaxX; x++)
					yield return this[x, y];
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
