/*
 * Runs a tabbed activities screen in which each bottom-bar check box is mapped to a sub-menu
 * object that owns one list or panel. OnSetupView fills MenuMap through SetupBottomButtons and
 * then picks a starting tab. FocusOn shows only the mapped sub-menu for the chosen button, or
 * raises a locked popup when that sub-menu is empty. Each sub-menu's OnRefreshRequested is wired
 * to RefreshAll, which refreshes every sub-menu and then reapplies focus. The list sub-menus build
 * one item controller per entry in sorted order, and the scrollable list's item callback applies
 * the controller whose index matches the row.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Common;
using Ixtarex.Engine;
using UserInterface;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Layout;
using Game.Localization;
using SwfInterface;
using SwfInterface.Activities;
using Game.Utils;
using Newtonsoft.Json.Linq;
using lannelia;

namespace Game.Components.UI
{
	[AssociatedViewAttribute(typeof(SwfActivitiesMenuView))]
	public class ActivitiesMenuController : MenuController
	{
		/// <summary>
		/// Tabs that GoToScreen can target; the guild tab has no entry here.
		/// </summary>
		public enum Screen
		{
			Dailies,
			Achievements,
			Calendar,
		}

		/// <summary>
		/// Set in OnSetupView and null before it, which is why RefreshAll and RefreshFocus check it
		/// first.
		/// </summary>
		private SwfActivitiesMenuView mView;
		/// <summary>
		/// Keyed by bar button and rebuilt by SetupBottomButtons; FocusOn finds a button's sub-menu
		/// here.
		/// </summary>
		private Dictionary<BottomBarCheckBox, ActivitiesSubMenu> MenuMap { get; } = new Dictionary<BottomBarCheckBox, ActivitiesSubMenu>();

		private AchievementManager AchievementsManager { get { return AchievementManager.Instance; } }

		/// <summary>
		/// Compared with the selected button name in OnFocusChanged, so it must match the calendar
		/// button's name.
		/// </summary>
		private const string kCalendarTab = "Calendar";
		private const string kDailyLoginTab = "Daily";
        private const string kAchievementTab = "Achievements";

		public void Cleanup()
		{
			MenuMap.Values.ForEach(sub => sub.Cleanup());
		}

		/// <summary>
		/// Forwards the timer tick to every sub-menu; the guild and achievements sub-menus shown
		/// here ignore it.
		/// </summary>
		public void Update()
		{
			MenuMap.Values.ForEach(sub => sub.UpdateTimers());
		}

		/// <summary>
		/// Maps the enum to its bar button; a value with no case only logs an error and leaves
		/// focus unchanged.
		/// </summary>
		public void GoToScreen(Screen screen)
		{
			switch(screen) 
			{
				case Screen.Dailies:
					FocusOn(mView.BottomBar.Daily);
					break;
				case Screen.Achievements:
					FocusOn(mView.BottomBar.Achievements);
					break;
				case Screen.Calendar:
					FocusOn(mView.BottomBar.Calendar);
					break;
				default:
					LogUtils.Error("Screen type not handled. -> " + screen.ToString() + ".");
					break;
			};
		}

		/// <summary>
		/// Reached through OnRefreshRequested from any sub-menu, so one claim refreshes every tab.
		/// Focus is reapplied afterwards because a refresh can change IsEmpty.
		/// </summary>
		public void RefreshAll()
		{
			if(mView != null && !mView.IsDisposed)
			{
				Dictionary<BottomBarCheckBox, ActivitiesSubMenu> map = MenuMap;

				map.Values.ForEach(ctrl => ctrl.Refresh());

				RefreshFocus();
			}
		}

		public void RefreshFocus()
		{
			if(mView != null && !mView.IsDisposed)
			{
				// SelectedButton stores a name, so the button is found by name and cast back.
				BottomBarCheckBox chk = (BottomBarCheckBox) mView.BottomBar.GetChildByName(mView.BottomBar.SelectedButton);
				FocusOn(chk);
			}
		}

		protected override void OnSetupView(IUIView view)
		{
			mView = view as SwfActivitiesMenuView;

			// The map must be filled before any FocusOn call, because FocusOn does nothing for
			// unmapped buttons.
			SetupBottomButtons();

			mView.NotAvailable.TitleTF.SetText(ENTRY.TITLE_ACTIVITY_LOCKED);
			// Starts on dailies when any daily is complete, otherwise on achievements when any
			// achievement is complete, otherwise on dailies. For example, no complete dailies and
			// one complete achievement opens achievements.
			if(HasCompletedActivity(AchievementsManager.DailyActivities))
			{
				FocusOn(mView.BottomBar.Daily);
			}
			else if(HasCompletedActivity(AchievementsManager.AllVisibleAchievements))
			{
				FocusOn(mView.BottomBar.Achievements);
			}
			else
			{
				FocusOn(mView.BottomBar.Daily);
			}

			TutorialManager.Instance.CheckAndStartTutorials(RequiredScreen.ToDo);
		}

		private void SetupBottomButtons()
		{
			// Clearing first keeps Dictionary.Add from throwing on keys left by an earlier setup.
			MenuMap.Clear();
			SetupBottomButton(mView.BottomBar.Daily,        ENTRY.DAILIES_TITLE,		new DailiesSubMenu(mView.BottomBar.Daily, mView.DailiesList));
            SetupBottomButton(mView.BottomBar.Guild,        GUILDS.GUILDS_TITLE,		new GuildsSubMenu(mView.BottomBar.Guild, mView.Guild));
            SetupBottomButton(mView.BottomBar.Calendar,     ENTRY.CALENDAR_TITLE,		new LoginCalendarController(mView.BottomBar.Calendar));
            SetupBottomButton(mView.BottomBar.Achievements, ENTRY.ACHIEVEMENTS_TITLE,	new AchievementsSubMenu(mView.BottomBar.Achievements, mView.AchievementsList));

			mView.BottomBar.Anchor(HorizontalAnchor.CENTER);
			mView.BottomBar.Anchor(VerticalAnchor.TOP, 10f);

			// Subscribed only after the map is filled, because the handler focuses through
			// MenuMap.
			mView.BottomBar.OnSelectedButtonChanged += OnFocusChanged;

			// The guild button keeps its map entry and event wiring and is only hidden.
			mView.BottomBar.Guild.Visible = false;
		}

		/// <summary>
		/// Rejects a move to the calendar while the rewards calendar is empty. Otherwise it focuses
		/// the new tab and reports leaving the old section and entering the new one.
		/// </summary>
		void OnFocusChanged(SwfRadio sender, string previous, string current)
		{
			GameSoundManager.Instance.PlaySound("play_menu_select");

			if(current == kCalendarTab && PlayerProfile.Instance.DailyLoginData.RewardsCalendar.Count <= 0)
			{
				// Puts the selection back on the tab the user left, so the bar never rests on the
				// empty calendar.
				mView.BottomBar.SetSelectedButton(previous, false);

				//Launch generic popup
				NotificationPopupController notificationController = new NotificationPopupController(UILayer.Dialogue);

				// The popup is queued first, and its title, description and button text are set
				// afterwards on the same controller.
				notificationController.PushQueued(null);
				notificationController.SetTitle             (ENTRY.TITLE_ERROR);
				notificationController.SetDescription       (ENTRY.MESSAGE_CALENDAR_ERROR);
				notificationController.SetButtonText        (ENTRY.BUTTON_OK);
			}
			else
			{
				FocusOn(sender.GetButtonByName<BottomBarCheckBox>(current));

				// One JObject is reused for both events, with "section" overwritten in between.
				// Moving from a tab named "Daily" to one named "Achievements" sends exit_section
				// with "Quests_Daily", then enter_section with "Quests_Achievements".
				JObject eventData = new JObject();
				eventData["section"] = "Quests_"+previous.ToString(); 
				OizysManager.GetSystem<CRMSystem>().TriggerPointcut("exit_section", eventData.ToString());

				eventData["section"] = "Quests_"+current.ToString(); 
				OizysManager.GetSystem<CRMSystem>().TriggerPointcut("enter_section", eventData.ToString());
			}
		}

		/// <summary>
		/// Labels both button states in upper case, wires the sub-menu's refresh request, registers
		/// the pair and sets the enabled state. A button added twice makes Dictionary.Add throw.
		/// </summary>
		void SetupBottomButton(BottomBarCheckBox chk, string text, ActivitiesSubMenu menu)
		{
			chk.On.TF.IsUpperCase = true;
			chk.Off.TF.IsUpperCase = true;
			chk.On.TF.SetText(text);
			chk.Off.TF.SetText(text);
			chk.On.TF_Disabled.SetText(text);

			menu.OnRefreshRequested += RefreshAll;

            MenuMap.Add(chk, menu);

			// The notification badge ignores the mouse, so clicks on it reach the button
			// underneath.
			chk.Notification.MouseChildren = chk.Notification.MouseEnabled = false;

			// Both states take IsEmpty as it is at setup time; the guild sub-menu, for one, starts
			// disabled.
			chk.On.Disabled = chk.Off.Disabled = menu.IsEmpty;
		}

		/// <summary>
		/// A null or unmapped button does nothing. An empty sub-menu raises the locked popup and
		/// hides itself without changing the selection. Otherwise the selection moves and only the
		/// matching sub-menu is made visible.
		/// </summary>
		void FocusOn(BottomBarCheckBox chk, bool forceRefresh = false)
		{
			if(chk== null)
				return;

            // With no match, FirstOrDefault yields a default pair whose Value is null, so the null
            // check below covers unmapped buttons.
            var menu = MenuMap.FirstOrDefault(s => s.Key == chk).Value;
			if(menu != null)
			{
				// The shared not-available panel is hidden for any mapped button, including the
				// empty case that raises the popup.
				mView.NotAvailable.Visible = false;

				if(menu.IsEmpty)
				{
					LockedPopupController.SpawnGeneric(menu.NotAvailableText);

					menu.SetVisible(false);
				}
				else
				{
					mView.BottomBar.SelectedButton = chk.Name;

					MenuMap.ForEach(kvp =>
					{
						//If the controller exists and is the focused button. Make it visible
						kvp.Value?.SetVisible(kvp.Key == chk);
					});
				}
			}
		}

		/// <summary>
		/// True when at least one entry's state is Complete; a null list makes Where throw.
		/// </summary>
		bool HasCompletedActivity<T>(List<T> list) where T : AchievementInfo
		{
			return list.Where(act => act.activityState == ActivityState.Complete).Count() > 0;
		}

        /// <summary>
        /// A container class for abstracting away all the information necessary to display the guilds sub-menu
        /// </summary>
        class GuildsSubMenu : ActivitiesSubMenu
        {
            private SwfMovieClip mView;

            public GuildsSubMenu(BottomBarCheckBox btn, SwfMovieClip view) : base(btn, view) 
			{
                mView = view;

                // Always empty, so its button starts disabled and FocusOn answers it with the
                // guild locked text.
                IsEmpty = true;
                NotAvailableText    = ENTRY.ACTIVITY_LOCKED_GUILDS;

                SetupListBounds();
            }

            public override void Cleanup() { }
            public override void UpdateTimers() { }

            public override void SetVisible(bool visible)
            {
                mView.Visible = visible;
            }

            public override void Refresh()
            {
                SetupListBounds();
            }

            private void SetupListBounds()
            {
            }


        }

		/// <summary>
		/// A container class for abstracting away all the information necessary to display the dailies sub-menu
		/// Inherits from AchievementsSubMenu as the layout and itemcontroller are identical.
		/// Only difference is the timers, buttontext, and how the data is queried.
		/// </summary>
		class DailiesSubMenu : AchievementsSubMenu
		{
			/// <summary>
			/// Separate from the base class's private list; OnItemSet indexes this one.
			/// </summary>
			List<DailiesItemController> Controllers { get; } = new List<DailiesItemController>();

			public DailiesSubMenu(BottomBarCheckBox btn, SwfMovieClip view) : base(btn, view) 
			{			
				NotAvailableText 	= ENTRY.ACTIVITY_LOCKED_DAILIES;
			}

			/// <summary>
			/// The AchievementsSubMenu constructor calls SetupItems virtually, so this override
			/// already runs during base construction. The list is therefore bound to OnItemSet
			/// here, and the base handler is never attached to it. Derived field initializers run
			/// before the base constructor, so Controllers exists by then.
			/// </summary>
			internal override void SetupItems()
			{				
				var verticalAnchor = new VerticalLayout() { VSpacing = -10 };

				if(!List.IsInit)
				{
					// Leaves the list's X offset as a margin on both sides; a viewport 1000 wide
					// with X at 20 gives a width of 960.
					List.Width = List.LocalViewport.Width - List.X * 2;

					List.Init(typeof(DailiesListItem), verticalAnchor, true);
					List.OnItemSet += OnItemSet;
				}

               	// Bounds are set before the controllers are built.
               	SetupListBounds();
				CreateItemControllers();
			}

			private void SetupListBounds()
			{
				// Both sides use the larger horizontal inset. With a scaled width of 1920 and
				// insets of 40 and 0, the list sits at X 40 with width 1840, and its height is the
				// scaled height minus 250.
				LegoSafeAreaInsets insets = LayoutUtils.GetInsets();
				Rectangle safeArea = UIRootNode.Instance.ScaledBounds;

				float horizontalInsets = GameMath.Max(insets.Left, insets.Right);
				float width =  safeArea.Width - (2.0f * horizontalInsets);

				List.List.X = horizontalInsets;
				List.OuterBounds = new Rectangle(0, 0, width, safeArea.Height - 250f);

				// The old mask goes before a new one is built from the current height. The fade
				// covers 25 units at each end; a height of 500 gives stops at 0, 0.05, 0.95 and 1.
				List.RemoveMask();
				float maskPercent = 25.0f / List.Height;
				List.AddGradientMask(new float[] { 0.0f, maskPercent, 1.0f - maskPercent, 1.0f });
			}

			/// <summary>
			/// Forwards the tick to each item controller so that rows showing timers stay current.
			/// </summary>
			public override void UpdateTimers() 
			{
				foreach(var cont in Controllers)
				{
					cont.UpdateTimers();
				}
			}

			public override void Refresh()
			{
				//Safeguard to avoid an index out of range caused by async stuff on the java server.
				SetupItems ();

				// SetupItems has already built the controllers, and RefreshList rebuilds them once
				// more before it sets the row count.
				RefreshList();
			}

			internal override void RefreshList()
			{
				LogUtils.Assert(List != null, "Unable to find instance of DailiesList.");
				if(List != null)
				{
					CreateItemControllers();

					// OnItemSet indexes Controllers by row, so the row count comes from the same
					// unclaimed list that was just used to build them.
					List.DataLength = Manager.UnclaimedDailyActivities.Count;

					IsEmpty = List.DataLength == 0;
					// The badge counts over all daily activities, not only the unclaimed ones
					// shown.
					SetNotifications(this.NumberCompletedActivities(Manager.DailyActivities));
				}
			}

			/// <summary>
			/// The badge shows a count only while the list is hidden; while the list is visible it
			/// is set to zero.
			/// </summary>
			public override void RefreshNotifications()
			{
				int completedCount = 0;
				if(this.List != null && !this.List.Visible)
				{
					completedCount = this.NumberCompletedActivities(this.Manager.DailyActivities);
				}
				
				base.SetNotifications(completedCount);
			}

			void CreateItemControllers()
			{
				Controllers.Clear();
				// Puts the complete-all-dailies entry first, then complete entries, then sorts by
				// state, then by progress from highest. Entries with a target of zero count as
				// fully done, which avoids a division by zero. For example, 3 of 10 (0.3) comes
				// before 1 of 10 (0.1).
				var query = Manager.UnclaimedDailyActivities.OrderByDescending(a => a.activitySubtype == ActivitySubType.CompleteAllDailies)
														    .ThenByDescending(a => a.activityState == ActivityState.Complete)
														    .ThenBy(a => a.activityState)
						   									.ThenByDescending(a => a.targetValue == 0? 1 : (float)a.currValue / (float)a.targetValue);
				// Controllers are added in sorted order, so controller i drives row i.
				query.ForEach(ach => 
				{
					var ctrl = new DailiesItemController(ach, List.List);
					ctrl.OnAttemptClaim += OnAttemptClaim;
					ctrl.OnGoToActivity += OnGoToActivity;
					Controllers.Add(ctrl);
				});
			}

			void OnItemSet(MovieClip sender, int index) => Controllers[index].Apply(sender as DailiesListItem, index);

			/// <summary>
			/// On success this sub-menu refreshes itself directly instead of raising a refresh
			/// request, so other tabs are not refreshed here.
			/// </summary>
			void OnAttemptClaim(AchievementInfo info)
			{				
				if(AchievementManager.Instance.TryClaimDailies(info.Id))
				{
					GameSoundManager.Instance.PlaySound("play_menu_achievement_claim");
					
					this.Refresh();
				}
				else 
				{
					LogUtils.Assert(false, $"Unable to claim achievement with id of {info.Id}. Please check why this button was clickable.");
				}
			}

			/// <summary>
			/// redirectHub holds a lobby menu name, optionally followed by '-' and a parameter.
			/// "Campaign-abc" gives the menu Campaign and the parameter "abc"; any pieces after the
			/// second are ignored.
			/// </summary>
			void OnGoToActivity(AchievementInfo info)
			{
				if(string.IsNullOrEmpty(info.redirectHub))
				{
					LogUtils.Warning("Can't go to an activity without a specified redirect");
					return;
				}

                GameSoundManager.Instance.PlaySound("play_menu_confirm");

                var redirectSplit = info.redirectHub.Split('-');
				var menu = (LobbyUtils.LobbyMenu)(Enum.Parse(typeof(LobbyUtils.LobbyMenu), redirectSplit[0]));
				var params_status = redirectSplit.Count() > 1;

				switch(menu) 
				{
					case LobbyUtils.LobbyMenu.MainMenu:
						GameStateManager.Instance.PopUntilState<GSTownSquare>();
						break;
					case LobbyUtils.LobbyMenu.Campaign:
						if(params_status)
						{
							// A found campaign opens its map if it is unlocked and campaign
							// selection if not; an unknown id only logs an error.
							var campaign = CampaignManagerComponent.Instance.Campaigns.Find((camp) => camp.CampaignId == redirectSplit[1]);
							if(campaign != null) 
							{
								if(CampaignManagerComponent.Instance.IsCampaignUnlocked(campaign))
									GameStateManager.Instance.GoToState<GSCampaignMap>(new GSCampaignMap(campaign));
								else 
									GameStateManager.Instance.GoToState<GSCampaignSelection>(new GSCampaignSelection());
							}
							else 
							{
								LogUtils.Error($"Could not find campaign with name {redirectSplit[1]}");
							}
						}
						else 
						{
							GameStateManager.Instance.GoToState<GSCampaignSelection>(new GSCampaignSelection());
						}
						break;
					case LobbyUtils.LobbyMenu.Pvp:
						GameStateManager.Instance.GoToState<GSPvpSelection>(new GSPvpSelection());
						break;
					case LobbyUtils.LobbyMenu.Training:
						GameStateManager.Instance.GoToState<GSChallengeSelection>(new GSChallengeSelection());
						break;
					case LobbyUtils.LobbyMenu.Minifigs:
						GameStateManager.Instance.GoToState<GSMinifigCollection>(new GSMinifigCollection());
						break;
					case LobbyUtils.LobbyMenu.Shop:
						// The parameter picks a store category when it parses as a StoreType other
						// than None; otherwise the store opens unchanged.
						var store = GameStateManager.Instance.GoToState<GSStore>(new GSStore());
						LogUtils.Assert(store != null, "Unable to push GSStore.");
						if(store != null && params_status)
						{
							StoreType targetType;
							if(System.Enum.TryParse(redirectSplit[1], out targetType))
								if(targetType != StoreType.None)
									store.GotoCategory(targetType);
						}
						break;
					case LobbyUtils.LobbyMenu.Sets:
						if(params_status)
						{
							// Only unlocked sets are searched; without a parameter, the default
							// diorama opens.
							var targetSet = PlayerProfile.Instance.LegoSetsProfileData.UnlockedSets.ToList().Find(x => x.StoreID == redirectSplit[1]);
							if(targetSet != null)
								GameStateManager.Instance.GoToState<GSSetDetailsMode>(new GSSetDetailsMode(targetSet.StoreID, false));
							else
								LogUtils.Error($"Could not find unlocked set with name {redirectSplit[1]}");
						}
						else
						{
							GameStateManager.Instance.GoToState<GSSetDioramaMode>(new GSSetDioramaMode(SetDioramaController.Instance.DefaultDiorama));
						}
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// A container class for abstracting away all the information necessary to display the achievements sub-menu.
		/// </summary>
		class AchievementsSubMenu : ActivitiesSubMenu
		{
			public AchievementManager Manager { get { return AchievementManager.Instance; } }

			/// <summary>
			/// Assigned once in the constructor by casting the view; later calls use it without
			/// another cast.
			/// </summary>
			public SwfScrollableList List { get; private set; }
			List<DailiesItemController> Controllers { get; } = new List<DailiesItemController>();

			/// <summary>
			/// SetupItems runs before the notifications and bounds are set, and it dispatches
			/// virtually, so a subclass override runs here too.
			/// </summary>
			public AchievementsSubMenu(BottomBarCheckBox btn, SwfMovieClip view) : base(btn, view) 
			{
				NotAvailableText 	= ENTRY.ACTIVITY_LOCKED_ACHIEVEMENTS;

				List = view as SwfScrollableList;

				LogUtils.Assert(List != null, "Unable to find instance of Achievements List.");

				SetupItems();

				SetNotifications(this.NumberCompletedActivities(Manager.AllVisibleAchievements));

				SetupListBounds();
			}

			public override void Cleanup() { }

			public override void UpdateTimers() { }

			/// <summary>
			/// Rebuilds the controllers, updates the row count, IsEmpty and the badge, then
			/// recomputes the bounds.
			/// </summary>
			public override void Refresh()
			{
				SetupItems();

				RefreshList();

				SetupListBounds();
			}

			/// <summary>
			/// Virtual so that SetVisible picks up the dailies count when called on the dailies
			/// sub-menu.
			/// </summary>
			public virtual void RefreshNotifications()
			{
				int completedCount = 0;
				if(this.List != null && !this.List.Visible)
				{
					completedCount = this.NumberCompletedActivities(this.Manager.AllVisibleAchievements);
				}
				
				base.SetNotifications(completedCount);
			}

			/// <summary>
			/// The list is initialised and OnAchievementItemSet is subscribed only once; later
			/// calls only rebuild the controllers.
			/// </summary>
			internal virtual void SetupItems()
			{				
				var verticalAnchor = new VerticalLayout() { VSpacing = -10 };

				if(!List.IsInit)
				{
					List.Width = List.LocalViewport.Width - List.X * 2;

					List.Init(typeof(DailiesListItem), verticalAnchor, true);
					List.OnItemSet += OnAchievementItemSet;
				}
				
				CreateItemControllers();
			}

			/// <summary>
			/// Sets DataLength from the same list the controllers were just built from, keeping the
			/// row indexes inside Controllers.
			/// </summary>
			internal virtual void RefreshList()
			{
				LogUtils.Assert(List != null, "Unable to find instance of AchievementsList.");
				if(List != null)
				{
					CreateItemControllers();

					List.DataLength = Manager.AllVisibleAchievements.Count;

					IsEmpty = List.DataLength == 0;
					SetNotifications(this.NumberCompletedActivities(Manager.AllVisibleAchievements));
				}
			}

			private void SetupListBounds()
			{
				LegoSafeAreaInsets insets = LayoutUtils.GetInsets();
				Rectangle safeArea = UIRootNode.Instance.ScaledBounds;

				float horizontalInsets = GameMath.Max(insets.Left, insets.Right);
				float width =  safeArea.Width - (2.0f * horizontalInsets);

				List.List.X = horizontalInsets;
				List.OuterBounds = new Rectangle(0, 0, width, safeArea.Height - 250);

				List.RemoveMask();
				float maskPercent = 25.0f / List.Height;
				List.AddGradientMask(new float[] { 0.0f, maskPercent, 1.0f - maskPercent, 1.0f });
			}

			void CreateItemControllers()
			{
				Controllers.Clear();
				// Same order as the dailies without the complete-all priority: complete first,
				// then by state, then by progress ratio.
				var query = Manager.AllVisibleAchievements.OrderByDescending(a => a.activityState == ActivityState.Complete)
														  .ThenBy(a => a.activityState)
														  .ThenByDescending(a => a.targetValue == 0? 1 : (float)a.currValue / (float)a.targetValue);
				query.ForEach(ach => 
				{
					var ctrl = new DailiesItemController(ach, List.List);
					ctrl.OnAttemptClaim += OnAttemptClaim;
					ctrl.OnGoToActivity += OnGoToActivity;
					Controllers.Add(ctrl);
				});
			}

			/// <summary>
			/// Follows the same redirect format as the dailies handler. It plays no sound, and its
			/// Shop case ignores the parameter.
			/// </summary>
			void OnGoToActivity(AchievementInfo obj)
			{
				if(string.IsNullOrEmpty(obj.redirectHub))
				{
					LogUtils.Warning("Can't go to an activity without a specified redirect");
					return;
				}

				var redirectSplit = obj.redirectHub.Split('-');
				var menu = (LobbyUtils.LobbyMenu)(Enum.Parse(typeof(LobbyUtils.LobbyMenu), redirectSplit[0]));
				var params_status = redirectSplit.Count() > 1;

				switch(menu) 
				{
					case LobbyUtils.LobbyMenu.MainMenu:
						GameStateManager.Instance.PopUntilState<GSTownSquare>();
						break;
					case LobbyUtils.LobbyMenu.Campaign:
						if(params_status)
						{
							var campaign = CampaignManagerComponent.Instance.Campaigns.Find((camp) => camp.CampaignId == redirectSplit[1]);
							if(campaign != null) 
							{
								if(CampaignManagerComponent.Instance.IsCampaignUnlocked(campaign))
									GameStateManager.Instance.GoToState<GSCampaignMap>(new GSCampaignMap(campaign));
								else 
									GameStateManager.Instance.GoToState<GSCampaignSelection>(new GSCampaignSelection());
							}
							else 
							{
								LogUtils.Error($"Could not find campaign with name {redirectSplit[1]}");
							}
						}
						else 
						{
							GameStateManager.Instance.GoToState<GSCampaignSelection>(new GSCampaignSelection());
						}
						break;
					case LobbyUtils.LobbyMenu.Minifigs:
						GameStateManager.Instance.GoToState<GSMinifigCollection>(new GSMinifigCollection());
						break;
					case LobbyUtils.LobbyMenu.Shop:
						var store = GameStateManager.Instance.GoToState<GSStore>(new GSStore());
						LogUtils.Assert(store != null, "Unable to push GSStore.");
						break;
					case LobbyUtils.LobbyMenu.Sets:
						if(params_status)
						{
							var targetSet = PlayerProfile.Instance.LegoSetsProfileData.UnlockedSets.ToList().Find(x => x.StoreID == redirectSplit[1]);
							if(targetSet != null)
								GameStateManager.Instance.GoToState<GSSetDetailsMode>(new GSSetDetailsMode(targetSet.StoreID, false));
							else
								LogUtils.Error($"Could not find unlocked set with name {redirectSplit[1]}");
						}
						else
						{
							GameStateManager.Instance.GoToState<GSSetDioramaMode>(new GSSetDioramaMode(SetDioramaController.Instance.DefaultDiorama));
						}
						break;
					case LobbyUtils.LobbyMenu.Pvp:
						GameStateManager.Instance.GoToState<GSPvpSelection>(new GSPvpSelection());
						break;
					case LobbyUtils.LobbyMenu.Training:
						GameStateManager.Instance.GoToState<GSChallengeSelection>(new GSChallengeSelection());
						break;
					default:
						break;
				}
			}

			/// <summary>
			/// The row index selects the controller built at the same position in sorted order.
			/// </summary>
			void OnAchievementItemSet(MovieClip sender, int index)
			{
				DailiesListItem item = sender as DailiesListItem;

				Controllers[index].Apply(item, index);
			}

			void OnAttemptClaim(AchievementInfo info)
			{
				if(AchievementManager.Instance.TryClaimAchievement(info.Id))
				{
					GameSoundManager.Instance.PlaySound("play_menu_achievement_claim");
					
					// A refresh request reaches RefreshAll through the wiring in
					// SetupBottomButton, so every tab refreshes after a claim.
					this.RequestRefresh();
				}
				else 
				{
					LogUtils.Assert(false, $"Unable to claim achievement with id of {info.Id}. Please check why this button was clickable.");
				}
			}

			/// <summary>
			/// Showing the list rebuilds it through Init. Hiding it only updates the badge, which
			/// then counts completed entries.
			/// </summary>
			public override void SetVisible(bool visible)
			{
				List.Visible = visible;
				if(List.Visible)
					Init();

				RefreshNotifications();
			}

			private void Init()
			{
				this.RefreshList();
			}
		}
	}
}
