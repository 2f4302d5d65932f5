using Ixtarex.Engine;

using SwfInterface;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Util;

namespace UserInterface
{
	/// <summary>
	/// Extension helpers for display objects: a typed child lookup by name, and removing a frame
	/// script by its label instead of its index.
	/// </summary>
	public static class MovieClipExtensions
	{
		public static T GetChildByName<T> (this DisplayObjectContainer target, string str) where T : DisplayObject
		{
			// Yields null both when no child has that name and when the child is not a T.
			return  target.GetChildByName(str) as T;
		}

		public static void RemoveFrameScript(this MovieClip mc, string frameLabel) {
			mc.RemoveFrameScript(mc.GetFrameIndex(frameLabel));
		}
	}
}
