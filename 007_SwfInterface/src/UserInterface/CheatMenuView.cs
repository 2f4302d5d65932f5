/*
 * Cheat menu overlay drawn as a horizontal strip of tabs above a vertical list of the selected
 * tab's items, with a close button in the top-right corner. Callers pass tabs to SetTabs and pick
 * one with SelectTab. They then fill it with the Add methods and call OnItemsAdded so the item
 * list learns the new count. Both scrollable lists pull their rows on demand through the ItemData
 * handlers, which read Tabs and CurrentTab. Tapping a tab or the close button only raises
 * OnTabSelected or OnCloseClick; CurrentTab changes only through SelectTab.
 */
#nullable disable
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using System;
using System.Collections.Generic;
using System.Linq;

namespace UserInterface
{
    public class CheatMenuView : HudView {

		public class TabSelectedEventArgs : EventArgs
		{
			public int TabID { get; private set; }

			public TabSelectedEventArgs(int tabID)
			{
				TabID = tabID;
			}
		}

		public event EventHandler OnCloseClick;
		public event EventHandler<TabSelectedEventArgs> OnTabSelected;

		private List<CheatMenuTab> Tabs { get; set; } = new List<CheatMenuTab>();
		private CheatMenuTab CurrentTab { get; set; }

		private CSScrollableList TabList { get; set; }
		private CSScrollableList ItemList { get; set; }
		private CSButton BtnClose { get; set; }
		private Sprite Overlay { get; set; }

		public CheatMenuView() : base()
		{
			// The Layer setter acts only when the value differs, and then registers the view with
			// the layer manager on the Cheat layer.
			Layer = UILayer.Cheat;
		}

		protected override void OnInit()
		{
			// Called once from HudView's first AddedToStage handling, so the UI is built a single
			// time.
			GenerateUI();
		}

		private void GenerateUI()
		{
			Rectangle vp = LayerMgr.LocalViewport;

			BtnClose = new CSButton(new CSBitmap("Menus/images/cheat/btn_cheat_close.png", 79f, 82f));
			BtnClose.TouchTap += (x, y) =>
			{
				OnCloseClick?.Invoke(this, EventArgs.Empty);
			};
			// Pinned 10 units in from the right and top edges.
			BtnClose.Anchor(HorizontalAnchor.RIGHT, 10f);
			BtnClose.Anchor(VerticalAnchor.TOP, 10f);

			// The tab strip spans the full viewport width and is one tab high (150). The item list
			// starts at Y = 150 and takes the rest, so a 1080-high viewport leaves 930 for items.
			Rectangle tabListSize = new Rectangle(0f, 0f, vp.Width, CheatTab.kSize.Y);
			TabList = new CSScrollableList(typeof(CheatTab), new HorizontalLayout(), tabListSize);
			TabList.ItemData += OnGetTabListItemData;
			TabList.ItemSelect += OnTabListItemSelected;
			TabList.ItemDeselect += OnTabListItemDeselected;
			TabList.ListPadding = new ListPadding(120f, 0f);

			ItemList = new CSScrollableList(typeof(CheatItem), new VerticalLayout(), new Rectangle(0f, CheatTab.kSize.Y, vp.Width, vp.Height - tabListSize.Height));
			ItemList.Snap = false;
			ItemList.ItemData += GetItemListItemData;
			ItemList.Input.Friction = 0.75f;
			ItemList.Input.Smoothing = 0.65f;
			ItemList.AddMask();

			Overlay = new Sprite();
			Overlay.Graphics.BeginFill(0x292C44);
			Overlay.Graphics.DrawRect(0f, 0f, vp.Width, vp.Height);
			Overlay.Alpha = 0.95f;
			// Children are stacked bottom to top: the 95%-opaque backdrop, then items, then tabs,
			// then the close button so it stays above both lists.
			AddChild(Overlay);

			AddChild(ItemList);
			AddChild(TabList);
			AddChild(BtnClose);
		}

		public void SetTabs(IEnumerable<CheatMenuTab> newTabs)
		{
			// If two new tabs share an ID, the whole update is rejected and Tabs is left
			// unchanged.
			HashSet<int> validTabs = new HashSet<int>();
			foreach (CheatMenuTab newTab in newTabs)
			{
				if (!validTabs.Add(newTab.ID))
				{
					LogUtils.Error($"The new list of tabs contains duplicate entries with an ID of {newTab.ID}");
					return;
				}
			}

			// validTabs holds every new ID, and each Where removes an ID on its first match. An
			// existing tab whose ID is still wanted is kept as the same instance, a new tab is
			// added only for an ID not already present, and old tabs missing from the new set are
			// dropped. Example: old {1,3} and new {3,2} keep the old 3, add the new 2, drop 1 and
			// give [2,3].
			Tabs = new List<CheatMenuTab>(
				Tabs.Where(tab => validTabs.Remove(tab.ID)).Concat(
				newTabs.Where(tab => validTabs.Remove(tab.ID))).OrderBy(tab => tab.ID) // Final orders tabs in ascending order by ID
			);

			// Only the count is pushed here; labels are read back per row in OnGetTabListItemData.
			TabList.ItemCount = Tabs.Count;
		}

		public void SelectTab(int id)
		{
			// An unknown ID gives index -1, for which ElementAtOrDefault returns null. This clears
			// CurrentTab and leaves the list selection untouched.
			int index = FindTabIndex(id);
			CurrentTab = Tabs.ElementAtOrDefault(index);

			// Skips re-selecting a row that is already selected.
			if (CurrentTab != null && !TabList.SelectedIndexes.Contains(index))
			{
				TabList.SelectedIndex = index;
				TabList.Value = index;
			}
		}

		public void ClearTabItems()
		{
			// Does nothing without a current tab; otherwise empties its items and shows an empty
			// list.
			if (CurrentTab != null)
			{
				CurrentTab.Items.Clear();
				ItemList.ItemCount = 0;
			}
		}

		public CheatMenuDisplay AddOrUpdateDisplay(string id, string value)
		{
			if (CurrentTab == null)
			{
				LogUtils.Error($"Tried to add CheatMenuDisplay ({id}) but a current tab doesn't exist.");
				return null;
			}

			// Matches an existing item by Name. If that item is not a display, the cast gives null
			// and a second item with the same name is added.
			CheatMenuDisplay display = CurrentTab.Items.FirstOrDefault(item => item.Name == id) as CheatMenuDisplay;
			if (display == null)
			{
				display = new CheatMenuDisplay(CurrentTab, id);
				CurrentTab.Items.Add(display);
			}
			display.Value = value;
			// Redraws just that row; a newly added display still needs OnItemsAdded before the
			// list count includes it.
			ItemList.RefreshItemAtIndex(CurrentTab.Items.IndexOf(display));

			return display;
		}

		public CheatMenuButton AddButton(string name, Action<CheatMenuClickEvent> callback)
		{
			if (CurrentTab == null)
			{
				LogUtils.Error($"Tried to add CheatMenuButton ({name}) but a current tab doesn't exist.");
				return null;
			}

			// Buttons, lists and toggles are only appended to the tab, and the visible list is
			// unchanged until OnItemsAdded.
			CheatMenuButton button = new CheatMenuButton(CurrentTab, name, callback);
			CurrentTab.Items.Add(button);
			return button;
		}

		public CheatMenuList AddList<T>(string name, Action<CheatMenuClickEvent> callback, Common.Index index, List<string> options, List<T> data)
		{
			// Checks run in order (empty lists, mismatched counts, missing tab), and each failure
			// logs and returns null. Example: 3 options with 2 data values fails on the count
			// check.
			if (options.Count <= 0 || data.Count <= 0)
			{
				LogUtils.Error("One or more lists are empty.");
				return null;
			}
			else if (options.Count != data.Count)
			{
				LogUtils.Error($"Options has {options.Count} items, but the data list has {data.Count}.  These amounts must match.");
				return null;
			}

			if (CurrentTab == null)
			{
				LogUtils.Error($"Tried to add CheatMenuButton ({name}) but a current tab doesn't exist.");
				return null;
			}

			// Both inputs are cast into new List<object> copies of equal length.
			CheatMenuList list = new CheatMenuList(CurrentTab, name, callback, index, options.Cast<object>().ToList(), data.Cast<object>().ToList());
			CurrentTab.Items.Add(list);
			return list;
		}

		public CheatMenuToggle AddToggle(string name, Action<CheatMenuClickEvent> callback, bool state)
		{
			if (CurrentTab == null)
			{
				LogUtils.Error($"Tried to add CheatMenuButton ({name}) but a current tab doesn't exist.");
				return null;
			}

			CheatMenuToggle toggle = new CheatMenuToggle(CurrentTab, name, callback, state);
			CurrentTab.Items.Add(toggle);
			return toggle;
		}

		public void OnItemsAdded()
		{
			// Assumes a current tab is set. Call it after a batch of Add calls so the item list
			// covers rows 0 to Count-1.
			ItemList.ItemCount = CurrentTab.Items.Count;
		}

		private CheatMenuTab FindTab(int id) => Tabs.Find(tab => tab.ID == id);
		private int FindTabIndex(int id) => Tabs.FindIndex(tab => tab.ID == id);

		private void OnGetTabListItemData(object sender, ListViewItemEventArgs e)
		{
			CheatTab displayTab = e.DisplayItem as CheatTab;
			if (displayTab != null)
			{
				// Rows map to Tabs by index, and the row holding CurrentTab is drawn selected.
				CheatMenuTab itemTab = Tabs.ElementAtOrDefault(e.ItemIndex);
				displayTab.Text = itemTab.Name;
				displayTab.IsSelected = CurrentTab == itemTab;
			}
		}

		private void OnTabListItemDeselected(object sender, ListViewItemEventArgs e)
		{
			CheatTab displayTab = e.DisplayItem as CheatTab;
			if (displayTab != null)
			{
				CheatMenuTab itemTab = Tabs.ElementAtOrDefault(e.ItemIndex);
				displayTab.IsSelected = false;
			}
		}

		private void OnTabListItemSelected(object sender, ListViewItemEventArgs e)
		{
			if (!(e.DisplayItem is CheatTab displayTab))
				return;

			CheatMenuTab itemTab = Tabs.ElementAtOrDefault(e.ItemIndex);

			// We already have this tab selected
			if (displayTab.IsSelected)
				return;

			// Marks and scrolls to the tapped tab, then reports its ID. The early return above
			// stops repeat taps from raising the event again.
			displayTab.IsSelected = true;

			Vector2 offsetToCurrentLocation = new Vector2(displayTab.Width - displayTab.X, 0f);
			TabList.Value = TabList.GetItemIndex(displayTab);

			OnTabSelected?.Invoke(this, new CheatMenuView.TabSelectedEventArgs(itemTab.ID));
		}

		private void GetItemListItemData(object sender, ListViewItemEventArgs e)
		{
			CheatItem item = e.DisplayItem as CheatItem;
			if (item != null)
			{
				// Rows always come from CurrentTab. A missing index is asserted and that row is
				// left as it was.
				CheatMenuItem cheatItem = CurrentTab.Items.ElementAtOrDefault(e.ItemIndex);
				LogUtils.Assert(cheatItem != null, $"Item at index {e.ItemIndex} in tab {CurrentTab.Name} is non-existant.");
				if (cheatItem != null)
				{
					item.Setup(cheatItem);
				}
			}
		}
	}
}
