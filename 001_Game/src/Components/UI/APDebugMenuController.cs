/*
 * Shows a debug panel listing the attribute values of the minifig most recently tapped in the
 * action phase. Setup anchors the view across the screen, subscribes to the manager's tap event
 * and the view's Pop event, and starts the stats list empty with its visible parts hidden. Each
 * tap rebuilds MinifigStats and sets the list length, and the list then asks OnSourceItemSet to
 * fill each row. Popping the view removes both handlers.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using SwfInterface.APDebugMenu;
using SwfInterface;
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using UserInterface;
using System.Collections.Generic;

namespace Game.Components.UI
{
    [AssociatedView(typeof(APDebugMenuView))]
    public class APDebugMenuController : MenuController
    {
        protected APDebugMenuView mView;
		private ActionPhaseManager mAPManager;
		/// <summary>
		/// Row data in display order; the list's row index is used directly as an index into this
		/// list.
		/// </summary>
		private List<StatEntry> MinifigStats;

        public APDebugMenuController(ActionPhaseManager manager)
        {
	        mAPManager = manager;
			MinifigStats = new List<StatEntry>();
        }

        protected override void OnSetupView(IUIView view)
        {
            mView = view as APDebugMenuView;
			var screenSize = GameApplication.Instance.World.GetScreenSize();

			// set anchors
			mView.AnchorBounds = new Rectangle(0, 0, screenSize.X, screenSize.Y);
			mView.Anchor(Ixtarex.Engine.UI.Layout.HorizontalAnchor.STRETCH, 0);

			// Pop is where the tap handler is detached, so taps after the view is gone no longer
			// reach RefreshList or mView.
			mView.Pop += OnViewDestroyed;
			mAPManager.OnMinifigTapped += MAPManager_OnMinifigTapped;
			// Setup the stats list.
			SetupSourceList();
        }

		private void MAPManager_OnMinifigTapped(object sender, MinifigAPControllerFrontEnd e)
		{
			RefreshList(e);

			// A tap forces the panel toggle on so the refreshed stats are shown; if it is already
			// checked, nothing changes.
			if(!mView.PanelControl.Checked)
			{
				mView.PanelControl.SetCheckState(true, true);
			}
		}

		private void OnViewDestroyed(object sender, EventArgs args)
		{
			mAPManager.OnMinifigTapped -= MAPManager_OnMinifigTapped;
			mView.Pop -= OnViewDestroyed;
			DeInitList();			
		}

		protected void DeInitList()
		{
			
		}

		#region List Methods

		class StatEntry
		{
			public string Name;
			public double Value;
		}
		/// <summary>
		/// Sets up the stats list and the panel toggle.
		/// </summary>
		private void SetupSourceList()
		{
			VerticalLayout layout = new VerticalLayout()
			{
				HAnchor = HorizontalAnchor.LEFT,
				HSpacing = 15
			};
			// Rows are created as StatsListEntry clips, which is the type OnSourceItemSet casts
			// each clip to.
			mView.StatsList.Init(typeof(StatsListEntry), layout, true);
			mView.StatsList.OnItemSet += OnSourceItemSet;
			mView.StatsList.OnItemRemoved += OnSourceItemRemoved;
			// The list has no rows until the first tap calls RefreshList.
			mView.StatsList.DataLength = 0;

			mView.PanelControl.OnStateChanged += PanelControl_OnStateChanged;
			// Calling the handler directly with false hides the list, title and background at
			// startup without waiting for a toggle event.
			PanelControl_OnStateChanged(mView.PanelControl, false);

		}

		private void PanelControl_OnStateChanged(SwfCheckBox sender, bool state)
		{
			mView.StatsList.Visible = state;
			mView.TitleTF.Visible = state;
			mView.StatsBG.Visible = state;
		}

		private void OnSourceItemSet(MovieClip clip, int index)
		{
			// Rows past the end of MinifigStats are left untouched.
			if (index >= MinifigStats.Count)
				return;

			StatsListEntry pView = clip as StatsListEntry;
			pView.Title.IsLocalized = false;
			pView.Title.SetText(MinifigStats[index].Name);

			pView.Amount.IsLocalized = false;
			pView.Amount.SetText((object)MinifigStats[index].Value);
		}

		private void OnSourceItemRemoved(MovieClip clip, int index)
		{
			if (index >= MinifigStats.Count)
				return;
		}

		private void RefreshList(MinifigAPControllerFrontEnd e)
		{
			// Cleared first so rows from the previously tapped minifig do not carry over.
			MinifigStats.Clear();

			var attributesEnums = Enum.GetValues(typeof(MinifigAttributeId));

			var minifigItem = GameDatabase.Instance.TryGetMinifigItem(e.StoreId);
			// When no database item is found, the null-conditional hands null to SetText for the
			// title.
			mView.TitleTF.SetText(minifigItem?.MinifigNameLoc);
			foreach (MinifigAttributeId attribute in attributesEnums)
			{
				// NONE is skipped, so an enum of NONE plus five attributes yields five rows.
				if (attribute == MinifigAttributeId.NONE)
				    continue;

				var attributeValue = e.Attributes[attribute];
				var entry = new StatEntry();
				entry.Name = attribute.ToString();
				entry.Value = attributeValue;

				MinifigStats.Add(entry);

			}

			// Set after the list is filled, so rows requested through OnSourceItemSet find their
			// entries.
			mView.StatsList.DataLength = MinifigStats.Count;

		}
		#endregion
	}
}
