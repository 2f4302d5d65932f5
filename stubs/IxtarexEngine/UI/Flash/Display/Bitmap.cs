// Stand-in for the engine's Ixtarex.Engine.UI.Flash.Display.Bitmap: shows a BitmapData at its size.
using System;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Bitmap : DisplayObject
	{
		BitmapData bitmapData;

		public Bitmap(BitmapData bitmapData = null, bool smoothing = true)
		{
			this.bitmapData = bitmapData;
			Smoothing = smoothing;
		}

		public bool Smoothing { get; set; }

		public BitmapData BitmapData
		{
			get { return bitmapData; }
			set
			{
				bitmapData = value;
				InvalidateCache();
			}
		}

		public override Rectangle UpdateLocalBounds()
		{
			return bitmapData == null ? new Rectangle() : new Rectangle(0, 0, bitmapData.Width, bitmapData.Height);
		}

		/// <summary>
		/// BitmapData.Display is empty here, so nothing shows; the engine draws the pixels.
		/// </summary>
		internal override void DoDisplay(IntPtr renderHandler, DisplayParams displayParams)
		{
			bitmapData?.Display(renderHandler, displayParams);
		}
	}
}
