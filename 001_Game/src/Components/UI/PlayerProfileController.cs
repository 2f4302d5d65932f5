/*
 * Drives a player profile menu: it binds to its view, writes the arena rank and a summed team
 * power into text fields, and manages a set of side panels of which the chosen one is shown and
 * the rest hidden. OnSetupView must run before OpenPanel, because the side-panel list is only
 * built there. Setting MinifigIds recomputes TotalPower, which writes its value into the view once
 * one is bound. Each side panel receives the visibility chosen at construction, and its close
 * event routes back to OpenPanel with PanelType.None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Game.Components.UI.PlayerProfileUI;
using Ixtarex.Engine.UI.Controls;
using UserInterface;
using static UserInterface.UIUtils;
using SwfInterface;
using SwfInterface.PlayerProfile;

namespace Game.Components.UI
{
	[AssociatedView(typeof(SwfPlayerProfileMenuView))]
	public class PlayerProfileController : MenuController
	{
		public enum ProfileVisibility
		{
			Personal,
			Alliance,
			Normal
		}

		private SwfPlayerProfileMenuView mView;
		/// <summary>
		/// Store ids of the profile's team. A null assignment is replaced with an empty list, so
		/// CalculateTotalPower can iterate without a check.
		/// </summary>
		private List<string> mMinifigIds = new List<string>();
		private List<SidePanelBase> mSidePanels;
		private int mArenaRank = 0;
		private int mTotalPower = 0;
		private ProfileVisibility mProfileVisibility;

		public List<string> MinifigIds
		{
			get => mMinifigIds;
			set
			{
				mMinifigIds = value ?? new List<string>();
				// Every assignment recomputes power from the minifig manager and database
				// singletons, so TotalPower always matches the current id list.
				TotalPower = CalculateTotalPower();
			}
		}

		public int ArenaRank
		{
			get => mArenaRank;
			set
			{
				mArenaRank = value;
				// Before a view is bound, the rank is only stored.
				if (mView != null)
				{
					mView.ArenaCountTF.IsLocalized = false;
					mView.ArenaCountTF.SetText(string.Format("#{0}",mArenaRank));
				}
			}
		}

		public int TotalPower
		{
			get => mTotalPower;
			private set
			{
				mTotalPower = value;
				if (mView != null)
				{
					mView.PowerCountTF.SetText(mTotalPower);
				}
			}
		}

		public PanelType CurrentPanel { get; private set; } = PanelType.None;

		public PlayerProfileController(ProfileVisibility visibility)
		{
			mProfileVisibility = visibility;
		}

		public void OpenPanel(PanelType panel, bool forceUpdate = false)
		{
			// Asking for the current panel again does nothing unless forceUpdate is set; with it,
			// show and hide are re-applied to every panel.
			if (panel == CurrentPanel && !forceUpdate)
			{
				return;
			}

			CurrentPanel = panel;
			mSidePanels.ForEach(c => {
				if (c.Type == panel)
				{
					c.Show(true);
				}
				else
				{
					c.Hide(true);
				}
			});
		}

		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfPlayerProfileMenuView;
			mView.ArenaLabelTF.SetText("Arena Rank");
			mView.PowerLabelTF.SetText(Localization.ENTRY.TEAM_POWER);
			mView.StatsBtn.ButtonTap += OnStatButtonPressed;
			SetupSidePanels();
		}

		private void SetupSidePanels()
		{
			mSidePanels = GetSidePanels().ToList();
			foreach(SidePanelBase p in mSidePanels)
			{
				p.Init(mView);
				p.SetInfoVisibility(mProfileVisibility);
				p.OnCloseClicked += OnCloseRequested;
			}
		}

		private void OnCloseRequested()
		{
			OpenPanel(PanelType.None);
		}

		private IEnumerable<SidePanelBase> GetSidePanels()
		{
			// Every PanelType value is tried, and values for which CreateInstance yields null get
			// no panel.
			foreach (PanelType p in Enum.GetValues(typeof(PanelType)))
			{
				SidePanelBase controller = p.CreateInstance();
				if(controller != null)
				{
					yield return controller;
				}
			}
		}

		private int CalculateTotalPower()
		{
			MinifigManagerComponent manager = MinifigManagerComponent.Instance;
			GameDatabase db = GameDatabase.Instance;
			int totalPower = 0;

			foreach (string id in mMinifigIds)
			{
				MinifigData data = manager.GetUnlockedMinifigByStoreId(id);
				// Ids without an unlocked minifig add nothing. For ids A, B and C where only A and
				// C are unlocked, the total is the power of A plus the power of C.
				if(data != null)
				{
					IMinifigAttributesCalculator calc = db.GetMinifigAttributesCalculator(id);
					totalPower += calc.GetPowerLevel(data.Growth);
				}
			}

			return totalPower;
		}

		private void OnStatButtonPressed(object sender, EventArgs e)
		{
			OpenPanel(PanelType.Stats);
		}
	}
}
