using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface
{
	/// <summary>
	/// Runs the live tweens: its ticker updates each of them every tick, and a tween that ended on
	/// one update gets the next one to report completion, then leaves.
	/// </summary>
	public static class TweenMax
	{
		public static readonly Timer ticker = StartTicker();

		static readonly List<ITween> sTweens = new List<ITween>();

		static Timer StartTicker()
		{
			Timer timer = new Timer(16);
			timer.Tick += (sender, e) => UpdateAll();
			timer.Start();
			return timer;
		}

		public static ITween To(DisplayObject target, int duration, object vars, int tagNum = int.MinValue)
		{
			return TweenLite.To(target, duration, TweenLiteArgs.FromObject(vars), tagNum);
		}

		public static void Add(ITween tween)
		{
			lock (sTweens)
			{
				if (!sTweens.Contains(tween))
					sTweens.Add(tween);
			}
		}

		public static void Remove(ITween tween)
		{
			lock (sTweens)
				sTweens.Remove(tween);
		}

		public static void UpdateAll()
		{
			ITween[] tweens;
			lock (sTweens)
				tweens = sTweens.ToArray();
			foreach (ITween tween in tweens)
			{
				bool wasComplete = tween.IsComplete;
				tween.Update();
				if (wasComplete && tween.IsComplete)
					Remove(tween);
			}
		}

		public static void KillAll()
		{
			ITween[] tweens;
			lock (sTweens)
				tweens = sTweens.ToArray();
			foreach (ITween tween in tweens)
				tween.Kill();
		}

		public static void KillAllByTag(int tagNum)
		{
			ITween[] tweens;
			lock (sTweens)
				tweens = sTweens.ToArray();
			foreach (ITween tween in tweens)
			{
				if (tween.TagNum == tagNum)
					tween.Kill();
			}
		}

		/// <summary>Replaces the target's colour by r, g, b (0..255 each), keeping its alpha.</summary>
		public static void Tint(DisplayObject target, float r, float g, float b)
		{
			target.ColorTransform = new ColorTransform(new Vector2(0, r), new Vector2(0, g), new Vector2(0, b), new Vector2(1, 0));
		}

		/// <summary>
		/// Sets a colour matrix filter from brightness (added to each channel), contrast and
		/// saturation (each 0 for unchanged).
		/// </summary>
		public static void SetColorMatrix(DisplayObject target, float brightness, float contrast, float saturation)
		{
			float s = 1 + saturation, c = 1 + contrast;
			float lr = 0.3f * (1 - s), lg = 0.59f * (1 - s), lb = 0.11f * (1 - s);
			var filter = new ColorMatrixFilter(new Matrix(
				(lr + s) * c, lr * c, lr * c, 0,
				lg * c, (lg + s) * c, lg * c, 0,
				lb * c, lb * c, (lb + s) * c, 0,
				brightness, brightness, brightness, 1));
			var filters = new List<Filter>(target.Filters);
			filters.RemoveAll(f => f.ID == filter.ID);
			filters.Add(filter);
			target.Filters = filters.ToArray();
		}
	}
}
