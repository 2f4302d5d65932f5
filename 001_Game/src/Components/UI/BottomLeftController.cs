/*
 * Shows a bar with a clear-selection button on the over-HUD layer, anchored 5 units in from the
 * left and bottom edges, and relays each tap to OnClearTapped subscribers.
 */
using System;
using Game.Utils;
using Ixtarex.Engine.UI.Layout;
using UserInterface;

namespace Game.Components.UI
{
	/// <summary>
	/// Controls the Minifig Bottom Left GUI Bar.
	/// </summary>
	class BottomLeftController
	{
		private SwfInterface.TeamSelection.BottomLeftBar mView;

		public event Action OnClearTapped;

		public void Setup() {
			// Drops any earlier bar first, so calling Setup twice leaves one view on the layer.
			Cleanup();

			mView = new SwfInterface.TeamSelection.BottomLeftBar();
			UIRootNode.Instance.AddToLayer(UILayer.OverHud, mView);
			Game.Utils.LayoutUtils.LegoAnchor(mView, HorizontalAnchor.Left, 5f);			
			Game.Utils.LayoutUtils.LegoAnchor(mView, VerticalAnchor.Bottom, 5f);

			mView.ClearBtn.ButtonTap += OnClearBtnTapped;
			mView.ClearBtn.TF.SetText(Localization.ENTRY.BUTTON_CLEAR_SELECTION);
		}

		public void Cleanup() {
			if(mView != null) {
				UIRootNode.Instance?.RemoveFromLayer(UILayer.OverHud, mView);
				mView = null;
			}
		}

		private void OnClearBtnTapped(object sender, EventArgs e) {
			OnClearTapped?.Invoke();
		}
	}
}
