/*
 * Extension helpers that walk a display object's Parent chain upward, either to test whether one
 * object sits under another or to list its ancestors from the nearest parent up to the stage.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game
{
	internal static class DisplayObjectExtensions
	{
		/// <summary>
		/// The target itself is compared first, so a target equal to comparer counts as a match
		/// when it has a parent.
		/// </summary>
		public static bool IsChildOf(this DisplayObject target, DisplayObject comparer)
		{
			DisplayObject parent = target;
			while(parent.Parent != null)
			{
				if(parent == comparer)
				{
					return true;
				}
		
				parent = parent.Parent;
			}

			return false;
		}
		
		public static IEnumerable<DisplayObject> GetParents(this DisplayObject target)
		{
			DisplayObject current = target;
			while (current != null && current != target.Stage)
			{
				current = current.Parent;
				yield return current;
			}
		}
	}
}
