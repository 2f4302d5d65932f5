// Stand-in for Android's Android.Views: the window, its root view and the view tree observer
// that calls global-layout listeners; only what the launcher uses.
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Views
{
	public class Window : Java.Lang.Object
	{
		public View DecorView { get; } = new View();
	}

	public class View : Java.Lang.Object
	{
		public int Width { get; set; }
		public int Height { get; set; }
		/// <summary>The part of the window that system UI and the keyboard leave visible, as the OS lays it out.</summary>
		public Rect WindowVisibleDisplayFrame { get; set; } = new Rect();
		public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

		public void GetWindowVisibleDisplayFrame(Rect outRect)
		{
			outRect.Set(WindowVisibleDisplayFrame);
		}
	}

	public class ViewTreeObserver : Java.Lang.Object
	{
		public interface IOnGlobalLayoutListener
		{
			void OnGlobalLayout();
		}

		readonly List<IOnGlobalLayoutListener> globalLayoutListeners = new List<IOnGlobalLayoutListener>();

		public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
		{
			globalLayoutListeners.Add(listener);
		}

		/// <summary>What the OS does after each layout pass: tells every listener.</summary>
		public void DispatchOnGlobalLayout()
		{
			foreach (var listener in globalLayoutListeners.ToArray())
				listener.OnGlobalLayout();
		}
	}
}
