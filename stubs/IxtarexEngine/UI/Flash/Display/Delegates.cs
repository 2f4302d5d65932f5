// Stand-in for the engine's small Ixtarex.Engine.UI.Flash.Display types: the listener delegates and
// the drag-and-drop roles.
namespace Ixtarex.Engine.UI.Flash.Display
{
	public delegate void TouchEventHandler(object sender, TouchEventArgs e);
	public delegate void FocusEventHandler(object sender, FocusEventArgs e);
	public delegate void DragEventHandler(object sender, DragEventArgs e);
	/// <summary>A script that a MovieClip runs when its playhead enters a frame.</summary>
	public delegate void FrameScript(MovieClip mc);

	public interface IDraggable
	{
	}

	public interface IDroppable
	{
		bool AllowDrop { get; set; }
	}
}
