/*
 * Shows a grid of reward items and lets the player open a description popup for any reward that
 * has a store ID. OnSetupView wires the close and OK buttons, which share one pop handler, then
 * binds the list, whose callbacks draw and react to each cell by index into mRewards. A reward
 * without a store ID is drawn as a faded grey placeholder, and tapping it does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Layout;
using SwfInterface;
using SwfInterface.ItemListPopup;
using UserInterface;

namespace Game.Components.UI
{
	[AssociatedView(typeof(SwfItemListPopupView))]
	public class ItemListPopupController : PopupController
	{
		// ================================== VARIABLES ================================== //
		private SwfItemListPopupView	mView;
		private List<Reward>			mRewards;
		
		// ================================== PROPERTIES ================================= //
		private ConfirmButton	Btn => mView.Btn;
		private CloseButton		CloseBtn => mView.CloseBtn;
		private ItemList		List => mView.List;
		
		// ================================== METHODS ==================================== //
		public ItemListPopupController(params Reward[] rewards)
		{
			// A null params array becomes an empty list; the second constructor stores the
			// caller's list by reference rather than copying it.
			this.mRewards = rewards != null ? rewards.ToList() : new List<Reward>();
		}

		public ItemListPopupController(List<Reward> rewards)
		{
			this.mRewards = rewards ?? new List<Reward>();
		}
		
		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfItemListPopupView;
			mView.HAnchor = HorizontalAnchor.CENTER;
			mView.VAnchor = VerticalAnchor.MIDDLE;
			mView.OverlayCloseable = true;
			CloseBtn.ButtonTap += OnCloseClicked;
			Btn.ButtonTap += OnCloseClicked;
			mView.BG.Border = new SwfNineSlice.BorderParams()
			{
				Bottom = 0.3f,
				Top = 0.68f,
				Left = 0.48f,
				Right = 0.48f
			};
			mView.TitleTF.SetText(Localization.ENTRY.TITLE_ITEM_LIST_POPUP);
			Btn.TF.SetText(Localization.ENTRY.BUTTON_OK);
			GameSoundManager.Instance.PlaySound("play_menu_popup");
			InitList();
		}

		private void InitList()
		{
			// Cells are laid out in a horizontal grid with the given cell fractions and a negative
			// spacing that makes neighbours overlap slightly.
			var layout = new GridLayout()
			{
				CellHeight = 0.5f,
				CellWidth = 0.16f,
				HSpacing = -6,
				Orientation = GridLayout.GridLayoutOrientation.horizontal
			};
			List.Init(typeof(ListItem), layout, true);
			List.OnItemSet += OnItemSet;
			List.OnItemTapped += OnItemTapped;
			List.DataLength = mRewards.Count;
		}

		private void OnItemTapped(MovieClip sender, int index)
		{
			var reward = mRewards[index];
			
			// The description popup needs a store ID, so the tap does nothing for empty
			// placeholder rewards.
			if(!string.IsNullOrEmpty(reward.StoreID))
			{
				var popupController = new ItemDescriptionPopupController(reward.StoreID);
				// The description popup is pushed on top, so this list stays underneath and is
				// shown again when that popup closes.
				popupController.PushOnTop(new PopupPushParams(true));
			}
		}

		private void OnItemSet(MovieClip sender, int index)
		{
			var db = GameDatabase.Instance;
			var item = sender as ListItem;
			var reward = mRewards[index];

			// An entry without a store ID hides the first-time badge and shows a grey circle at
			// 30% opacity.
			if(string.IsNullOrEmpty(reward.StoreID))
			{
				item.First.Visible = false;
				item.Placeholder.SwapImage("Menus/images/common/ui_item_backer_circle_grey.png");
				item.Placeholder.Alpha = .3f;
			}
			else
			{
				item.First.Visible = reward.FirstTime;
				// The amount is cast to int for the clip, so any fractional part is dropped; the
				// opacity is reset to 1 because cells can be reused.
				CollectibleClipUtils.SwapCollectibleClipWithAmount(item.Placeholder, reward.StoreID, (int)reward.Amount);
				item.Placeholder.Alpha = 1;
			}
		}
		
		#region Events
		/// <summary>
		/// The OK button and the close button both end up here and share the same close sound and
		/// pop.
		/// </summary>
		private void OnCloseClicked(object sender, System.EventArgs e) => OnCloseTapped(sender, null);
		
		private void OnCloseTapped(object sender, TouchEventArgs e)
		{
			GameSoundManager.Instance.PlaySound("play_menu_close");
			var result = PopIfTopmost(true);
			LogUtils.Assert(result, "Unable to pop Item Description Popup.");
		}
		#endregion
		// =============================================================================== //
	}
}
