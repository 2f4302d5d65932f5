using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface
{
	/*
	 * \brief Shows a bar of progress with a delay tail bar.
	 * 
	 * Constructor parameters include:
	 *  - \c bg - The background bitmap
	 *  - \c fill - The progressing bar bitmap
	 * 
	 * When setting it's Width, the Background bitmap's width is used to show a capped progress bar,
	 * while exceeding progress is indicated by an increasing Tail behind the progress.
	 */

	public class CSDelayedProgressBar : CSProgressBar
	{
		/// <summary>
		/// Kept behind Fill and aligned to its position each time the elements are repositioned.
		/// </summary>
		protected DisplayObject Tail { get; set; }
		
		public CSDelayedProgressBar(DisplayObject bg, DisplayObject fill) : base(bg, fill) { 
			Tail = GenerateTail(fill);
			Setup();
		}

		public CSDelayedProgressBar(DisplayObject bg, DisplayObject fill, DisplayObject tail) : base(bg, fill) {
			Tail = tail;
			Setup();
		}

		private DisplayObject GenerateTail(DisplayObject fill)
		{
			Sprite result = new Sprite();
			result.Graphics.BeginFill(0xffffff);
			// The rectangle matches the fill's position and size when the bar is built, and it is
			// filled white.
			result.Graphics.DrawRect(fill.X, fill.Y, fill.Width, fill.Height);
			result.Graphics.EndFill();

			return result;
		}

		void Setup()
		{
			OnStart += DelayedProgressBar_OnStart;
			
			// Inserted at the fill's current index, so the tail is drawn under the fill and shows
			// only past the fill's right edge.
			AddChildAt(Tail, GetChildIndex(Fill));
		}

		void DelayedProgressBar_OnStart (object sender, ProgressBarEventArgs e)
		{
			// The tail jumps straight to the target end while the fill animates toward it, so the
			// gap between them is the delay. For example, a 300 px background with End 0.8 gives a
			// 240 px tail.
			Tail.Width = Background.Width * GameMath.Clamp(Data.End, 0, 1);
		}

		protected override void PositionElements()
		{
			base.PositionElements ();

			// PositionElements runs from the base constructor before Tail is assigned, so Tail is
			// still null on that first call.
			if (Tail != null) {
				Tail.X = Fill.X;
				Tail.Y = Fill.Y;
			}
		}
	}
}
