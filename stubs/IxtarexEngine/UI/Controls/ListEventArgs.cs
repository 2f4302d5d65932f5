// Stand-in for the engine's event records of the Ixtarex.Engine.UI.Controls lists.
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	public class ListViewItemEventArgs : EventArgs
	{
		/// <summary>The data index of the item.</summary>
		public int ItemIndex { get; private set; }
		/// <summary>The display object showing it.</summary>
		public DisplayObject DisplayItem { get; set; }

		public ListViewItemEventArgs(int itemIndex, DisplayObject displayItem = null)
		{
			ItemIndex = itemIndex;
			DisplayItem = displayItem;
		}
	}

	public class ValueChangeEventArgs : EventArgs
	{
		public int PreviousValue { get; private set; }
		public int NewValue { get; private set; }

		public ValueChangeEventArgs(int previousValue, int newValue)
		{
			PreviousValue = previousValue;
			NewValue = newValue;
		}
	}

	public class MoveEventArgs : EventArgs
	{
		/// <summary>The scroll position after the move.</summary>
		public float Position { get; private set; }
		public float Delta { get; private set; }

		public MoveEventArgs(float position, float delta)
		{
			Position = position;
			Delta = delta;
		}
	}
}
