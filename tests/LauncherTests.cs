/*
 * Drives the launcher's keyboard listener on a window built in code: each test sets the visible
 * display frame, dispatches a global layout, and records the arguments of the static InputManager
 * keyboard events. Handlers are removed in Dispose because those events outlive each test
 * instance.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Ixtarex.Engine;
using XaLaunchGARRONIA;
using Xunit;

namespace Tests
{
	public class LauncherTests : IDisposable
	{
		readonly View mView;
		readonly List<(int, int, int, int, int, int)> mShown = new List<(int, int, int, int, int, int)>();
		readonly List<(int, int, int, int, int, int)> mHidden = new List<(int, int, int, int, int, int)>();

		// A 1920x1000 window: a change of the visible height counts when it exceeds 200.
		public LauncherTests()
		{
			Android.App.Activity activity = new Android.App.Activity();
			mView = activity.Window.DecorView;
			mView.Width = 1920;
			mView.Height = 1000;
			mView.ViewTreeObserver.AddOnGlobalLayoutListener(new XamarinMainActivity.KeyboardListener(activity));
			InputManager.KeyboardWillShow += OnShown;
			InputManager.KeyboardWillHide += OnHidden;
		}

		public void Dispose()
		{
			InputManager.KeyboardWillShow -= OnShown;
			InputManager.KeyboardWillHide -= OnHidden;
		}

		void OnShown(int a, int b, int c, int d, int e, int f) { mShown.Add((a, b, c, d, e, f)); }
		void OnHidden(int a, int b, int c, int d, int e, int f) { mHidden.Add((a, b, c, d, e, f)); }

		void Layout(int visibleHeight)
		{
			mView.WindowVisibleDisplayFrame = new Rect(0, 0, mView.Width, visibleHeight);
			mView.ViewTreeObserver.DispatchOnGlobalLayout();
		}

		[Fact]
		public void KeyboardListenerReportsTheKeyboardShownAndHiddenFromTheVisibleHeight()
		{
			Layout(1000);
			Layout(600);
			Layout(1000);

			// The first layout only sets the starting height. Going from 1000 to 600 reports 1920,
			// 1000, 0, 600, 1920 and 400, where 400 is 1000 - 600; the return to 1000 reports
			// zeros in the last four places.
			Assert.Equal(new[] { (1920, 1000, 0, 600, 1920, 400) }, mShown);
			Assert.Equal(new[] { (1920, 1000, 0, 0, 0, 0) }, mHidden);
		}

		[Fact]
		public void KeyboardListenerReportsNothingOnTheFirstLayoutOrOnChangesUpToAFifth()
		{
			// Each step here changes the height by at most 200: 400 to 600 is 200, 400 to 550 is
			// 150, and 550 to 750 is 200.
			Layout(400);
			Layout(600);
			Layout(400);
			Layout(550);
			Layout(750);

			Assert.Empty(mShown);
			Assert.Empty(mHidden);
		}

		[Fact]
		public void KeyboardListenerBuiltBeforeTheFirstLayoutIgnoresChangesUpToAFifth()
		{
			Android.App.Activity activity = new Android.App.Activity();
			View view = activity.Window.DecorView;
			// The listener is attached before the view has a size, and steps of 100 must still be
			// ignored once the size is 1920x1000.
			view.ViewTreeObserver.AddOnGlobalLayoutListener(new XamarinMainActivity.KeyboardListener(activity));
			view.Width = 1920;
			view.Height = 1000;
			foreach (int height in new[] { 1000, 900, 1000 })
			{
				view.WindowVisibleDisplayFrame = new Rect(0, 0, 1920, height);
				view.ViewTreeObserver.DispatchOnGlobalLayout();
			}

			Assert.Empty(mShown);
			Assert.Empty(mHidden);
		}
	}
}
