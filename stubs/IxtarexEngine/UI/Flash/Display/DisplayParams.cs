// Stand-in for the engine's display-pass records of Ixtarex.Engine.UI.Flash.Display: what a DisplayObject
// draws with, and the queued draw calls that the render pass replays.
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public enum BlendMode
	{
		Normal,
		Layer,
		Multiply,
		Screen,
		Add,
		Subtract,
		Alpha,
		Erase,
	}

	public enum DisplayMode
	{
		Normal,
		SetBlendMode,
		DisableMask,
		BeginSubmitMask,
		EndSubmitMask,
		BeginFiltering,
		EndFiltering,
		DoHitShape,
	}

	public struct DisplayParams
	{
		public Matrix matrix;
		public ColorTransform colorTransform;
		public BlendMode blendMode;
		public bool matrixHasChanged;
		public List<DisplayCallback> displayCallbackList;
		public DisplayMode displayMode;

		public DisplayParams(Matrix matrix, ColorTransform colorTransform, BlendMode blendMode, bool matrixHasChanged,
			List<DisplayCallback> displayCallbackList, DisplayMode displayMode)
		{
			this.matrix = matrix;
			this.colorTransform = colorTransform;
			this.blendMode = blendMode;
			this.matrixHasChanged = matrixHasChanged;
			this.displayCallbackList = displayCallbackList;
			this.displayMode = displayMode;
		}
	}

	public struct DisplayCallback
	{
		public DisplayObject displayObject;
		public DisplayParams displayParams;

		public DisplayCallback(DisplayObject displayObject, DisplayParams displayParams)
		{
			this.displayObject = displayObject;
			this.displayParams = displayParams;
		}
	}
}
