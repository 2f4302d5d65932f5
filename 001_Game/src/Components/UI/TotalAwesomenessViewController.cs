/*
 * Shows a small over-HUD panel with the player's total power summed over all unlocked minifigs;
 * the panel slides in from the left and can later fade out. Setup must come first: it replaces any
 * previous view, anchors the new one and computes the total once. Show lays the text out beside
 * the freemium bar's title backer and animates the panel in. Hide fades it, and Cleanup removes
 * it. All tweens share one tag, so each call first stops the tweens still running.
 */
using UserInterface;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Engine.UI.Flash.Text;
using Common;
using Game.Utils;
using SwfInterface;
using MinifigCollectionMenuView = SwfInterface.MinifigCollectionMenuView;

namespace Game.Components.UI
{
	internal class TotalAwesomenessViewController
	{
		public MinifigCollectionMenuView.InfoPanelView View { get; private set; }

		private int mTotalPower = 0;

		private const float kPadding = 20f;
		/// <summary>
		/// Tag shared by every tween here, so KillAllByTag stops only this panel's animations.
		/// </summary>
		private const int kAnimationTag = 139842353;

		public void Setup()
		{
			// Calling Setup again removes the previous view first, so only one panel sits on the
			// layer.
			Cleanup();
			View = new MinifigCollectionMenuView.InfoPanelView();
			UIRootNode.Instance.AddToLayer(UILayer.OverHud, View);
			LayoutUtils.LegoAnchor(View, HorizontalAnchor.Right, 0.0f);
			LayoutUtils.LegoAnchor(View, VerticalAnchor.Top, 18f);
			View.AmountTF.Multiline = false;
			View.AmountTF.AntiSpillType = AntiSpillType.Normal;
			View.TF.Multiline = false;
			View.TF.AntiSpillType = AntiSpillType.Normal;

			mTotalPower = 0;
			foreach(var pair in PlayerProfile.Instance.UnlockedMinifigs)
			{
				var calculator = GameDatabase.Instance?.GetMinifigAttributesCalculator(pair.Key);
				LogUtils.Assert(calculator != null, "Cannot find valid attributes calculator for id " + pair.Key);
				// Ids without a calculator are asserted on and then skipped, adding nothing to the
				// total.
				if(calculator != null)
				{
					mTotalPower += calculator.GetPowerLevel(pair.Value.Growth);
				}
			}
		}

		public void Show(int durationMS)
		{
			TweenMax.KillAllByTag(kAnimationTag);

			if(View == null) return;

			FreemiumBarController bar = FreemiumBarController.Instance;
			// Text starts at the padding, or at the freemium title backer's width plus the back
			// module's X when both exist. For a width of 200 and an X of 10, text starts at 210.
			float fr = kPadding;
			if(bar != null && bar.BackModule != null)
			{
				if(bar.BackModule.TitleBacker != null)
				{
					fr = bar.BackModule.TitleBacker.Width + bar.BackModule.X;
				}
			}

			View.TF.X = fr;
			View.AmountTF.X = fr;
			View.TF.SetText(Localization.GUILDS.FILTER_POWER_LEVEL);
			View.AmountTF.SetText(mTotalPower);

			// Both fields take the wider width, and the background becomes the start offset plus
			// that width plus the padding.
			float cw = GameMath.Max(View.TF.Width, View.AmountTF.Width);
			View.AmountTF.Width = cw;
			View.TF.Width = cw;

			View.BG.ResizeWidth(fr + cw + kPadding);

			View.Alpha = 0;
			View.X = -View.Width;
			TweenLite.To(View, durationMS, new TweenLiteArgs 
			{ 
				X = 0, 
				Alpha = 1
			}, kAnimationTag);
		}

		public void Hide(int durationMS)
		{
			TweenMax.KillAllByTag(kAnimationTag);
			TweenLite.To(View, durationMS, new TweenLiteArgs 
			{ 
				Alpha = 0
			}, kAnimationTag);
		}

		public void Cleanup()
		{
			TweenMax.KillAllByTag(kAnimationTag);
			if(View != null)
			{
				UIRootNode.Instance?.RemoveFromLayer(UILayer.OverHud, View);
				View = null;
			}
		}
	}
}
