/*
 * Builds analytics tracking events for gameplay, progression and economy actions. Each public
 * method collects values from its arguments or from game singletons into a string-keyed parameter
 * dictionary, wraps it in a TrackingEvent with a fixed numeric event id, and hands it to the
 * tracking manager singleton. Most builders send at once through SendEvent, while the match-played
 * and tutorial builders queue an interruptible event on one call and complete it on a later one.
 * Store ids become numeric tracking ids through GetInternalItemID, which looks the item up in the
 * game database and parses an enum name built from it. Match tracking reads live battle state and
 * per-slot minifig data from FillMinifigBattleData, so it needs an active action phase.
 */
using System.Linq;
using System.Collections.Generic;
using Game.Components.UI;
using Game;

namespace Game
{
	/// <summary>
	/// Stateless holder of static builders; nothing is cached between calls, so every value is read
	/// fresh from singletons or arguments each time an event is made.
	/// </summary>
	public class TrackingEventHelper
	{
		public static void CreateMatchPlayedEvent(TRACKING_RESULT result)
		{
			// If playing in sandbox mode, we don't want to track.
			if (!SandboxBootstrapper.InSandboxMode)
			{
				// A sorted dictionary keeps parameter keys in alphabetical order while the match
				// event is assembled.
				SortedDictionary<string, object> paramDictionary = new SortedDictionary<string, object>();
				
				ActionPhaseDataManager apdm = ActionPhaseDataManager.Instance;
				
				ActionPhaseModeComponent.CampaignEventType cetype = apdm.CurrentType;
				
				// These two flags gate several parameters below; a Tutorial, Challenge or None
				// match has both false.
				bool isPvP = cetype == ActionPhaseModeComponent.CampaignEventType.Pvp;
				bool isEvent = cetype == ActionPhaseModeComponent.CampaignEventType.Event;
				
				// grab player data from helper
				paramDictionary = FillMinifigBattleData(TeamId.Player, isPvP);
				
				// fill in enemy data
				foreach( KeyValuePair<string, object> kvp in FillMinifigBattleData(TeamId.Enemy, isPvP) )
				{
					paramDictionary.Add(kvp.Key, kvp.Value);
				}
				
				paramDictionary["autoplay_used"] = ActionPhaseDataManager.Instance.WasAutoPlayUsed ? 1 : 0;
				
				int currentCampaignId = 0;
				
				// A campaign id is reported only for ordinary (None) and Challenge matches; every
				// other type reports 0.
				if ((cetype == ActionPhaseModeComponent.CampaignEventType.None) || (cetype == ActionPhaseModeComponent.CampaignEventType.Challenge))
				{
					currentCampaignId = (int)(apdm.CurrentCampaign.TrackingId);
				}
				paramDictionary["campaign_played"] = currentCampaignId ;
				
				int currentChapterIndex = 0;
				
				if ((cetype == ActionPhaseModeComponent.CampaignEventType.None) || (cetype == ActionPhaseModeComponent.CampaignEventType.Event))
				{
					// The chapter index is zero-based, so adding one makes the first chapter
					// report 1 and leaves 0 to mean "not applicable" for PvP, Challenge and
					// Tutorial.
					currentChapterIndex = apdm.CurrentChapterIndex + 1;
				}
				paramDictionary["chapter_played"] = currentChapterIndex;
				
				int enemyRank = 0;
				// Enemy rank only has meaning in PvP; other match types send 0.
				if (cetype == ActionPhaseModeComponent.CampaignEventType.Pvp)
				{
					enemyRank = apdm.PvpEnemyRank;
				}
				paramDictionary["enemy_leaderboard_rank"] = enemyRank;

				paramDictionary["enemy_set_used"] = GetInternalItemID(apdm.CurrentBattle.EnemySetId);

				int matchTypeId = 0;
				// Maps the match type to its fixed tracking id; a type outside these four cases
				// leaves 0, which the assert below reports.
				switch (cetype)
				{
				case ActionPhaseModeComponent.CampaignEventType.None:
				case ActionPhaseModeComponent.CampaignEventType.Tutorial:
					matchTypeId = 360812;
					break;
				case ActionPhaseModeComponent.CampaignEventType.Event:
					matchTypeId = 360814;
					break;
				case ActionPhaseModeComponent.CampaignEventType.Challenge:
					matchTypeId = 360813;
					break;
				case ActionPhaseModeComponent.CampaignEventType.Pvp:
					matchTypeId = 360816;
					break;
				}
				int energyUsed = 0;
				// Energy type is only looked up for the None/Tutorial id; a null campaign or null
				// EnergyUsed collapses to an empty string, which GetInternalItemID turns into 0.
				if (matchTypeId == 360812)
					energyUsed = GetInternalItemID(apdm.CurrentCampaign?.EnergyUsed ?? "");

				paramDictionary["energy_used"] = energyUsed;

				paramDictionary["energy_used_amount"] = apdm.CurrentBattle?.EnergyCost ?? 0;

				string bID = apdm.CurrentBattle.TemplatePath;
				// A template path containing the substring "_H_" is reported as a hard node (1);
				// any other path reports 0.
				paramDictionary["is_hard_node"] = bID.Contains("_H_") ? 1 : 0;

				paramDictionary["leaderboard_id"] = isPvP ? 0 : 0;
				// DEBUG: Current PVP leaderboard mocked at 0
				Common.LogUtils.Assert(matchTypeId>0, $"Match type {cetype.ToString()} has registered a tracking ID of 0");

				paramDictionary["match_type"] = matchTypeId;
				
				int nodeId = 0;
				
				// PvP matches and a missing battle both leave the node at 0.
				if (!isPvP)
				{
					if (apdm.CurrentBattle != null)
					{
						string reducedBattleName = apdm.CurrentBattle.TemplatePath;
						// Drops the last three characters and parses the single character then at
						// the end as the node number, e.g. "Battle_5abc" becomes "Battle_5",
						// giving 5; if that character is not a digit, TryParse sets nodeId to 0.
						// The path needs at least three characters or Remove throws.
						reducedBattleName = reducedBattleName.Remove(reducedBattleName.Length - 3);
						int.TryParse(reducedBattleName.Last().ToString(), out nodeId);
					}
				}
				
				paramDictionary["node_played"] = nodeId;
				
				// Outside PvP the player's own rank is sent as 0.
				paramDictionary["player_leaderboard_rank"] = isPvP ? TorNetServerManager.Instance.MyRankForPVPFight : 0;

				paramDictionary["result"] = (int)result;
				
				// Determine the SEM Id to pass
				string semId = "N/A";
				// For event matches the SEM id is the dictionary key of the first event campaign
				// whose TemplateName equals the current campaign object's name; with no match it
				// stays "N/A".
				if (isEvent)
				{
					IEnumerable<KeyValuePair<string, EventCampaignData>> potentialLink = from c in GameDatabase.Instance.EventsCampaignDataList where c.Value.TemplateName == apdm.CurrentCampaign?.GameObject.Name select c;
					semId = potentialLink.Count() > 0 ? potentialLink.First().Key : "N/A";
				}
				paramDictionary["sem_id"] = semId;
				
				paramDictionary["set_used"] = GetInternalItemID(apdm.CurrentSetSelection);

				int sharedMinifigId = 0;
				
				// A guest minifig is only reported for ordinary (None) matches, and only when
				// guest data exists.
				if (cetype == ActionPhaseModeComponent.CampaignEventType.None)
				{
					if (apdm.GuestMinifigData != null)
					{
						sharedMinifigId = GetInternalItemID(apdm.GuestMinifigData.StoreId);
					}
				}
				paramDictionary["shared_minifigure"] = sharedMinifigId;
				// The speed index is zero-based, so the first speed setting reports 1.
				paramDictionary["speed_used"] = ActionPhaseManager.Instance.CurrentSpeedIndex + 1;
				// Stars are three minus the player's dead minifigs, floored at zero: one dead
				// gives 2, four dead gives 0. PvP always reports 0.
				paramDictionary["stars"] = isPvP ? 0 : System.Math.Max(0, 3 - (ActionPhaseManager.Instance.PlayerTeam).DeadMinifigs.Count);
				
				// StopBattleTimer is called here while the event is being built, and its result is
				// rounded to a whole number.
				paramDictionary["time_spent"] = System.Math.Round(ActionPhaseManager.Instance.StopBattleTimer());
				
				paramDictionary["tle_campaign"] = isEvent ? apdm.CurrentCampaign.CampaignId : "N/A";
				
				// Turns come from the most recent battle log, so at least one log must exist or
				// Last throws.
				paramDictionary["turns_used"] = BattleStatisticsManager.Instance.BattleLogs.Last().PlayerTurnsTaken;

				// The sorted parameters are copied into a plain Dictionary because that is the
				// type TrackingEvent takes.
				TrackingEvent me = new TrackingEvent(360811, paramDictionary.ToDictionary(p => p.Key, p => p.Value));
				
				// send to the server client binding
				LegoTrackingManager manager = LegoTrackingManager.Instance;
				if (manager != null)
				{
					// If an event with this id is already queued, this call completes it with the
					// freshly gathered data, whatever the result. Otherwise only an interrupt
					// result queues one, so a non-interrupt result with nothing queued sends
					// nothing.
					if (manager.IsEventQueued(me.mEventId))
					{
						manager.CompleteInteruptableEventAsync(me, 0);
					}
					else
					{
						if (result == TRACKING_RESULT.TRACKING_RESULT_INTERRUPT)
							manager.QueueInteruptableEventAsync(me, 0, true);
					}
				}
			}
		}

		/// <summary>
		/// Same match fields as CreateMatchPlayedEvent, but taken from the passed campaign and
		/// indices instead of the live battle. Energy amount still reads the current battle and
		/// becomes 0 when none exists. The event is sent at once rather than queued.
		/// </summary>
		public static void CreateMatchSimmed(Campaign campaign, int chapterIndex, int nodeIndex, int timesSimmed, bool isHardNode)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			paramDictionary["campaign_played"] = campaign.TrackingId;

			// Converts the zero-based chapter index to one-based, matching CreateMatchPlayedEvent.
			paramDictionary["chapter_played"] = chapterIndex + 1;

			int matchTypeId = 0;
			switch (campaign.EventType)
			{
				case ActionPhaseModeComponent.CampaignEventType.None:
				case ActionPhaseModeComponent.CampaignEventType.Tutorial:
					matchTypeId = 360812;
					break;
				case ActionPhaseModeComponent.CampaignEventType.Event:
					matchTypeId = 360814;
					break;
				case ActionPhaseModeComponent.CampaignEventType.Challenge:
					matchTypeId = 360813;
					break;
				case ActionPhaseModeComponent.CampaignEventType.Pvp:
					matchTypeId = 360816;
					break;
			}

			paramDictionary["is_hard_node"] = isHardNode ? 1 : 0;

			paramDictionary["match_type"] = matchTypeId;

			paramDictionary["node_played"] = nodeIndex;

			int energyUsed = 0;
			if (matchTypeId == 360812)
				energyUsed = GetInternalItemID(campaign.EnergyUsed ?? "");

			paramDictionary["energy_used"] = energyUsed;
			paramDictionary["energy_used_amount"] = ActionPhaseDataManager.Instance.CurrentBattle?.EnergyCost ?? 0;

			// Determine the SEM Id to pass
			string semId = "N/A";
			if (campaign.EventType == ActionPhaseModeComponent.CampaignEventType.Event)
			{
				IEnumerable<KeyValuePair<string, EventCampaignData>> potentialLink = from c in GameDatabase.Instance.EventsCampaignDataList where c.Value.TemplateName == campaign?.GameObject.Name select c;
				semId = potentialLink.Count() > 0 ? potentialLink.First().Key : "N/A";
			}
			paramDictionary["sem_id"] = semId;

			paramDictionary["tle_campaign"] = campaign.EventType == ActionPhaseModeComponent.CampaignEventType.Event ? campaign.CampaignId : "N/A";

			TrackingEvent autobattleEvent = new TrackingEvent(362253,
												paramDictionary);

			SendEvent(autobattleEvent);
		}

		#region Client / Server tracking event helper methods
		
		/// <summary>
		/// Creates a Minifig level up TrackingEvent.
		/// </summary>
		public static void CreateMinifigLevelUpEvent(string storeId, int newLevel)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			// The enum name is "TRACKING_ITEM_NAME_" plus the store id, upper-cased as a whole,
			// e.g. store id "abc" gives "TRACKING_ITEM_NAME_ABC". On a hit the enum value itself
			// is stored, not an int cast.
			if (System.Enum.TryParse(("TRACKING_ITEM_NAME_" + storeId).ToUpper(), out TRACKING_ITEM_NAME trackingId))
			{
				paramDictionary["minifigure"] = trackingId;
			}
			else
			{
				paramDictionary["minifigure"] = 0;
				Common.LogUtils.Error("Failed to find a Tracking Item Id for Minifig with storeId: " + storeId);
			}
			paramDictionary["minifigure_level"] = newLevel;

			// Sends directly and skips the null-manager assert in SendEvent; with no manager the
			// event is silently dropped.
			LegoTrackingManager.Instance?.AddInstantEventAsync(new TrackingEvent(
				339397,
				paramDictionary));
		}

		/// <summary>
		/// Creates a Minifig gear up TrackingEvent.
		/// </summary>
		public static void CreateMinifigGearUpEvent(string storeId, int gearLevel)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			// Same enum-name lookup as the level-up event; an unknown store id logs an error and
			// reports 0.
			if (System.Enum.TryParse(("TRACKING_ITEM_NAME_" + storeId).ToUpper(), out TRACKING_ITEM_NAME trackingId))
			{
				paramDictionary["minifigure"] = trackingId;
			}
			else
			{
				paramDictionary["minifigure"] = 0;
				Common.LogUtils.Error("Failed to find a Tracking Item Id for Minifig with storeId: " + storeId);
			}
			paramDictionary["minifigure_gear_level"] = gearLevel;

			LegoTrackingManager.Instance?.AddInstantEventAsync(new TrackingEvent(
				339399,
				paramDictionary));
		}

		/// <summary>
		/// Creates an Minifig ability level up TrackingEvent.
		/// </summary>
		public static void CreateMinifigAbilityLevelUpEvent(string storeId, int abilityId, int abilityLevel)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			paramDictionary["minifigure"] = GetInternalItemID(storeId);
			// The ability enum name is "TRACKING_ABILITY_1000" followed by the id's decimal
			// digits, e.g. id 5 gives "TRACKING_ABILITY_10005" and id 12 gives
			// "TRACKING_ABILITY_100012". On a miss the "ability" key is left out entirely rather
			// than set to 0.
			if (System.Enum.TryParse(("TRACKING_ABILITY_1000" + abilityId).ToUpper(), out TRACKING_ABILITY_game_internal_id abilityTrackingId))
			{
				paramDictionary["ability"] = abilityTrackingId;
			}
			else
			{
				Common.LogUtils.Error("Failed to find a Tracking Item Id for Minifig with storeId: " + storeId);
			}
			paramDictionary["ability_level"] = abilityLevel;

			TrackingEvent me = new TrackingEvent(
				339401,
				paramDictionary);

			SendEvent(me);
		}

		/// <summary>
		/// Creates an Minifig star rank up TrackingEvent.
		/// </summary>
		public static void CreateMinifigStarRankUpEvent(string storeId, int starRank)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			// Same enum-name lookup as the level-up event; an unknown store id logs an error and
			// reports 0.
			if (System.Enum.TryParse(("TRACKING_ITEM_NAME_" + storeId).ToUpper(), out TRACKING_ITEM_NAME trackingId))
			{
				paramDictionary["minifigure"] = trackingId;
			}
			else
			{
				paramDictionary["minifigure"] = 0;
				Common.LogUtils.Error("Failed to find a Tracking Item Id for Minifig with storeId: " + storeId);
			}
			paramDictionary["minifigure_star"] = starRank;

			TrackingEvent me = new TrackingEvent(
				339398,
				paramDictionary);

			SendEvent(me);
		}

		/// <summary>
		/// Creates an Minifig gear equipped TrackingEvent.
		/// </summary>
		public static void CreateMinifigGearEquippedEvent(string storeId, string gearId)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			// Both ids go through the database lookup, so an unknown or blank id reports 0.
			paramDictionary["minifigure"] = GetInternalItemID(storeId);
			paramDictionary["item_name"] = GetInternalItemID(gearId);

			TrackingEvent me = new TrackingEvent(
				339400,
				paramDictionary);

			SendEvent(me);
		}

		/// <summary>
		/// Creates an gear crafted TrackingEvent, which describing the player's processing of materials into new gear. This event is only called client-side as it relies on player input.
		/// </summary>
		public static void CreateGearCraftedEvent(string targetStoreId, Dictionary<string, int> recipe)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			paramDictionary["item_result"] = GetInternalItemID(targetStoreId);

			// The event has exactly three ingredient slots named item_name01..03 and
			// item_amount01..03. A recipe with fewer ingredients is padded with zeros, and
			// ingredients past the third are not reported.
			for (int i = 0; i < 3; i++)
			{
				if (i < recipe.Keys.Count)
				{
					// A Dictionary's Keys and Values enumerate in matching order, so index i pairs
					// each ingredient with its own amount.
					paramDictionary[$"item_name0{i + 1}"] = GetInternalItemID(recipe.Keys.ToList()[i]);
					paramDictionary[$"item_amount0{i + 1}"] = recipe.Values.ToList()[i];
				}
				else
				{
					paramDictionary[$"item_name0{i + 1}"] = 0;
					paramDictionary[$"item_amount0{i + 1}"] = 0;
				}
			}

			TrackingEvent me = new TrackingEvent(
				355185,
				paramDictionary);

			SendEvent(me);
		}

		/// <summary>
		/// Creates an event corraesponding to the player initiating an assemble action on a minifigure. This happens client side only
		/// </summary>
		public static void CreateAssemblePopupInteractionEvent(string itemId, TRACKING_POPUP_INTERACTION interaction)
		{
			// The interaction enum is sent as its integer value.
			TrackingEvent popupEvent = new TrackingEvent(355187,
												 new Dictionary<string, object>() {
													{ "item_name", GetInternalItemID(itemId) },
													{ "popup_interaction", (int)interaction }
												 });

			SendEvent(popupEvent);
		}

		public static void CreateSetStarUpEvent(string storeId, int newRank)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			// A blank or unknown set id reports 0.
			paramDictionary["set"] = GetInternalItemID(storeId);
			paramDictionary["set_star"] = newRank;

			var me = new TrackingEvent(
				 339402,
				 paramDictionary);

			SendEvent(me);
		}
				
		public static void CreateSetExplorationEvent(string storeId)
		{
			TrackingEvent setExplorationEvent = new TrackingEvent(339403,
												 new Dictionary<string, object>() {
													{ "set", GetInternalItemID(storeId) }
												 });

			SendEvent(setExplorationEvent);
		}

		public static void CreatePlayerLevelUpEvent(int level)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			paramDictionary["player_level"] = level;

			TrackingEvent me = new TrackingEvent(
				339396,
				paramDictionary);

			SendEvent(me);
		}
		#endregion
		
		#region Client Side only tracking event helper methods
		
		/// <summary>
		/// Both demographics are sent as plain integers, the gender enum cast to int.
		/// </summary>
		public static void CreateUserDemographicEvent(int age, TRACKING_USER_GENDER userGender)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();
			
			paramDictionary["user_age"] = age;
			paramDictionary["user_gender"] = (int)userGender;
			
			TrackingEvent me = new TrackingEvent(
				187101,
				paramDictionary);
			
			SendEvent(me);
		}
		
		/// <summary>
		/// Creates a Tutorial TrackingEvent.
		/// </summary>
		/// <param name="action">Action.</param>
		/// <param name="progress">Progress.</param>
		public static void CreateTutorialInteractionEvent(TRACKING_TUTORIAL_ACTION action, TRACKING_TUTORIAL_PROGRESS progress)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			paramDictionary["tutorial_action"] = (int)action;
			paramDictionary["tutorial_progress"] = (int)progress;

			TrackingEvent tutorialEvent = new TrackingEvent(
				51833,
				paramDictionary);

			// A start sends at once and then recurses with the interrupted action, which takes the
			// final branch and queues a stand-by event keyed by the progress value. A later
			// completion for the same progress completes that queued event. Every other action,
			// including a completion with nothing queued, is queued.
			if (action == TRACKING_TUTORIAL_ACTION.TRACKING_TUTORIAL_ACTION_TUTORIAL_STARTED)
			{
				SendEvent(tutorialEvent);

				// After tutorial is started, we need to enqueue a tutorial quit event, just to be sure
				CreateTutorialInteractionEvent(TRACKING_TUTORIAL_ACTION.TRACKING_TUTORIAL_ACTION_TUTORIAL_INTERRUPTED, progress);
			}
			else if (action == TRACKING_TUTORIAL_ACTION.TRACKING_TUTORIAL_ACTION_TUTORIAL_COMPLETED
					&& LegoTrackingManager.Instance.IsEventQueued((int)progress))
			{
				LegoTrackingManager.Instance.CompleteInteruptableEventAsync(tutorialEvent, (int)progress);
			}
			else
			{
				// Set to Drop if result is TRACKING_TUTORIAL_ACTION_TUTORIAL_INTERRUPTED or TRACKING_TUTORIAL_ACTION_TUTORIAL_FAILED
				LegoTrackingManager.Instance.QueueInteruptableEventAsync(tutorialEvent, (int)progress, true);
			}
		}
		
		/// <summary>
		/// Creates a Achievement Unlocked TrackingEvent.
		/// </summary>
		public static void CreateAchievementUnlockedEvent(int achievementId)
		{
			TRACKING_ITEM_NAME eventValue;
			// The name "TRACKING_ITEM_NAME_ACHIEVEMENT_" plus the id, e.g. id 7 gives
			// "TRACKING_ITEM_NAME_ACHIEVEMENT_7", must match an enum member exactly; otherwise an
			// error is logged and no event is sent.
			if( System.Enum.TryParse( string.Format("TRACKING_ITEM_NAME_ACHIEVEMENT_{0}", achievementId), out eventValue ) )
			{
				TrackingEvent me = new TrackingEvent(354527,
													 new Dictionary<string, object>() {
					{ "achievement_completed", (int)eventValue }
				});
				
				SendEvent(me);
			}
			else
			{
				Common.LogUtils.Error(string.Format("Error finding Achievement with ID: {0}", achievementId));
			}
		}
		
		/// <summary>
		/// Creates a Login Calender TrackingEvent.
		/// </summary>
		public static void CreateLoginCalenderEvent(string calenderId, int streak)
		{
			// The calendar id is passed through as a string, not converted to a tracking id.
			TrackingEvent me = new TrackingEvent(354528,
												 new Dictionary<string, object>() {
				{ "calendar_id", calenderId },
				{ "streak", streak }
			});
			
			SendEvent(me);
		}

		/// <summary>
		/// Creates an Inventory Income TrackingEvent.
		/// </summary>
		public static void CreateInventoryIncomeEvent(TRACKING_INCOME_SOURCE incomeSource, TRACKING_ITEM_NAME incomeCriteria, int incomeStep, int hardCurrencyEarned, Dictionary<string, int> itemsGained, Dictionary<string, int> softCurrenciesEarned, int xpGained)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();

			// Fixed params
			paramDictionary["free_hard_currency_earned"] = hardCurrencyEarned;
			paramDictionary["income_criteria"] = (int)incomeCriteria;
			// The income source is stored as the enum value itself, while the criteria above is
			// cast to int.
			paramDictionary["income_source"] = incomeSource;
			paramDictionary["income_step"] = incomeStep;
			paramDictionary["progress_index"] = PlayerProfile.Instance.PlayerLevel;
			
			GameDatabase database = GameDatabase.Instance;
			// With no database the method returns before anything is sent, and the parameters
			// gathered so far are discarded.
			if (database == null) return;	// Crash-safe
			
			int itemsGainedCount = 1;

			// Loop and add Items Income if not empty
			{
				// Minifig XP gets its own key, and its entry is removed from the caller's
				// itemsGained dictionary so it does not also fill an item slot below.
				if (itemsGained.ContainsKey("MinifigXP"))
				{
					paramDictionary["minifig_xp_earned"] = itemsGained["MinifigXP"];
					itemsGained.Remove("MinifigXP");
				}
				else
				{
					paramDictionary["minifig_xp_earned"] = 0;
				}

				// Always writes ten item slots, item_name01..item_name10 with matching amounts.
				// Slots past the number of items are set to 0, and items after the tenth are not
				// reported.
				for (int i = 0; i < 10; ++i)
				{
					// Two-digit suffix: i = 0 gives "01", i = 8 gives "09", and i = 9 gives "10".
					string itemsGainedStr = (i + 1 < 10) ? string.Concat("0", (i + 1)) : "10";
					
					if (i >= itemsGained.Count)
					{
						paramDictionary["item_name" + itemsGainedStr] = 0;
						paramDictionary["item_amount" + itemsGainedStr] = 0;
					}
					else
					{
						// ElementAt walks the dictionary's enumeration order, so slot order
						// follows that order rather than any sort.
						KeyValuePair<string, int> item = itemsGained.ElementAt(i);
						paramDictionary["item_name" + itemsGainedStr] = GetInternalItemID(item.Key);
						paramDictionary["item_amount" + itemsGainedStr] = item.Value;
						
						itemsGainedCount++;
						
						if (itemsGainedCount > 10)
						{
							Common.LogUtils.Warning("Tracking events are only equipped to handle 10 items at a time.");
						}
					}
				}
			}
			
			itemsGainedCount = 1;

			// Loop and add Economic Income by iterating through Enum
			{
				// Every StoreCurrency value except None, HardCurrency and Cash gets one key, so a
				// new enum member automatically adds a parameter.
				List<StoreCurrency> currencyTypes = System.Enum.GetValues(typeof(StoreCurrency)).Cast<StoreCurrency>().ToList();

				foreach (StoreCurrency currencyType in currencyTypes)
				{
					// None, HardCurrency and Cash are handled differently
					if (currencyType == StoreCurrency.None ||
						currencyType == StoreCurrency.HardCurrency ||
						currencyType == StoreCurrency.Cash)
					{
						continue;
					}

					// Split the camel-case Enum string by underscores (tracking string uses snake-case)
					string currencyTypeString = currencyType.ToString();
					// Inserts an underscore before "Currency" and lower-cases the result, e.g.
					// "SoftCurrency" becomes "soft_currency" and then "soft_currency1_earned".
					// Each member handled here must contain "Currency", or IndexOf returns -1 and
					// Insert throws.
					string endString = currencyTypeString.Insert(currencyTypeString.IndexOf("Currency", 0), "_").ToLower();

					// SoftCurrency is suffixed by 1, so apply that too - also there is no underscore
					endString += (currencyType.ToString() == StoreCurrency.SoftCurrency.ToString()) ? "1_earned" : "_earned";

					// Add the data for this currency if been gained during this income - otherwise null it
					if (softCurrenciesEarned.ContainsKey(currencyType.ToString()))
					{
						// Keys in softCurrenciesEarned must be the exact enum member names; a
						// currency that is absent reports 0.
						paramDictionary[endString] = softCurrenciesEarned[currencyTypeString];
					}
					else
					{
						paramDictionary[endString] = 0;
					}
				}
			}
			
			// Guild event and time-limited-event currency are always reported as 0 here.
			paramDictionary["guild_event_currency_earned"] = 0;

			paramDictionary["tle_currency_earned"] = 0;
			paramDictionary["xp_earned"] = xpGained;
			
			TrackingEvent me = new TrackingEvent(
				205672,
				paramDictionary);
			
			SendEvent(me);
		}

		public static void CreateCurrencySpentEvent(TRACKING_CURRENCY currencyTypeSpent, int price, int itemId, int itemLevel, int itemAmount, TRACKING_SCREEN purchaseLocation, TRACKING_SPEND_ACTION spendAciton, int paid_hardCurrency = 0)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();
			
			// Fixed null parameter values that for now are unused
			paramDictionary["content_id"] = 0;
			paramDictionary["currency"] = (int)currencyTypeSpent;
			// currency_paid is the price minus the bought hard currency, e.g. price 100 with 30
			// paid hard currency sends 70 here and 30 as purchased_currency_paid.
			paramDictionary["currency_paid"] = price - paid_hardCurrency;
			paramDictionary["item_level"] = itemLevel;
			paramDictionary["item_name"] = itemId;
			paramDictionary["item_number"] = itemAmount;
			paramDictionary["item_number_discount_percentage"] = 0;
			paramDictionary["oor_hard_currency"] = 0;
			paramDictionary["price"] = price;
			paramDictionary["price_discount_percentage"] = 0;
			paramDictionary["progress_index"] = PlayerProfile.Instance.PlayerLevel;
			paramDictionary["purchase_location"] = (int)purchaseLocation;
			paramDictionary["purchased_currency_paid"] = paid_hardCurrency;
			paramDictionary["spend_action"] = (int)spendAciton;
			paramDictionary["transaction_id"] = 0;
			
			TrackingEvent me = new TrackingEvent(
				51908,
				paramDictionary);
			
			SendEvent(me);
		}

		public static void CreateEnergyRefreshedEvent(TRACKING_REFRESH_LOCATION refreshLocation, string energyId, bool purchased)
		{
			Dictionary<string,object> paramDictionary = new Dictionary<string,object>();
			
			paramDictionary["energy_type"] = GetInternalItemID(energyId);
			// The location is stored as the enum value, while purchased becomes 1 or 0.
			paramDictionary["refresh_location"] = refreshLocation;
			paramDictionary["purchased"] = purchased ? 1 : 0;
			
			TrackingEvent me = new TrackingEvent(
				355232,
				paramDictionary);
			
			SendEvent(me);
		}

		public static void CreateFindFeatureAccessed(TRACKING_SCREEN screen)
		{
			TrackingEvent findFeatureEvent = new TrackingEvent(355184,
													new Dictionary<string, object>()
													{
														{ "source_screen", (int)screen }
													});

			SendEvent(findFeatureEvent);
		}

		public static void CreateFindResourceEvent(ResourceLocationType resourceLocation, TRACKING_SCREEN screenId, string itemId)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();
			
			// Exactly one filter flag is 1, chosen by the location.
			paramDictionary["campaign_filter_used"] = resourceLocation == ResourceLocationType.Campaign ? 1 : 0;
			// Each flag is 1 only when the location equals its own enum member, so at most one
			// flag is set.
			paramDictionary["challenges_filter_used"] = (resourceLocation == ResourceLocationType.Challenge) ? 1 : 0;
			paramDictionary["events_filter_used"] = (resourceLocation == ResourceLocationType.Event) ? 1 : 0;
			paramDictionary["guildraids_filter_used"] = (resourceLocation == ResourceLocationType.Guild) ? 1 : 0;
			paramDictionary["neighbourhoods_filter_used"] = (resourceLocation == ResourceLocationType.Neighbourhood) ? 1 : 0;
			paramDictionary["shop_filter_used"] = (resourceLocation == ResourceLocationType.Store) ? 1 : 0;
			paramDictionary["todos_filter_used"] = (resourceLocation == ResourceLocationType.Achievement) ? 1 : 0;
			// A blank or unknown item id reports 0.
			paramDictionary["item_name"] = GetInternalItemID(itemId);
			paramDictionary["redirection_location"] = (int)screenId;
			
			TrackingEvent me = new TrackingEvent(
				339406,
				paramDictionary);

			SendEvent(me);
		}

		public static void CreateGachaInteractionEvent(TRACKING_GACHA_INTERACTION interaction)
		{
			TrackingEvent gachaMachineEvent = new TrackingEvent(355207,
												 new Dictionary<string, object>() {
													{ "gacha_interaction", (int)interaction }
												 });

			SendEvent(gachaMachineEvent);
		}

		/// <summary>
		/// Creates a Button Interaction TrackingEvent.
		/// </summary>
		/// <param name="button">Button.</param>
		/// <param name="redirected">Redirected To.</param>
		/// <param name="originalScreen">Original Screen.</param>
		public static void CreateButtonInteractionEvent(TRACKING_BUTTON_NAME button, TRACKING_SCREEN redirected, TRACKING_SCREEN originalScreen)
		{
			Dictionary<string, object> paramDictionary = new Dictionary<string, object>();
			
			paramDictionary["button"] = (int)button;
			paramDictionary["redirection"] = (int)redirected;
			paramDictionary["screen"] = (int)originalScreen;
			
			TrackingEvent me = new TrackingEvent(
				339404,
				paramDictionary);

			SendEvent(me);
		}

		/// <summary>
		/// Creates a Loading TrackingEvent.
		/// </summary>
		public static void CreateLoadingTimesEvent(TRACKING_ACTION_NAME action, int loadTime)
		{
			// The load time is passed through unchanged; its unit is whatever the caller measured.
			TrackingEvent me = new TrackingEvent(51903,
												 new Dictionary<string, object>() {
				{ "action_name", (int)action },
				{ "time_spent", loadTime }
			});
			
			SendEvent(me);
		}

		public static void CreateServerConnectEvent(TRACKING_TARGET_SERVER server, TRACKING_INTERACTION_RESULT result)
		{
			TrackingEvent me = new TrackingEvent(360587,
												 new Dictionary<string, object>() {
				{ "interaction_result", (int)result },
				{ "target_server", (int)server }
			});

			
			// Once the manager is initialised the event is sent at once. Before that it is queued
			// under a key equal to the server value plus the result value, e.g. 2 and 1 give key
			// 3.
			if (LegoTrackingManager.Instance != null && LegoTrackingManager.Instance.IsInit)
			{
				SendEvent(me);
			}
			else
			{
				LegoTrackingManager.Instance?.QueueInteruptableEventAsync(me, (int)server + (int)result, false);
			}

		}
		#endregion

		/// <summary>
		/// Resolves a store id to an integer tracking id. A blank id or a missing database gives 0.
		/// Gacha and pack ids map straight from an enum name, and currencies use fixed ids with a
		/// fallback for any other currency name. All other known categories load the item and parse
		/// "TRACKING_ITEM_NAME_" plus its InternalTrackingID into the internal-id enum. Any failed
		/// lookup logs an error and returns 0.
		/// </summary>
		public static int GetInternalItemID(string itemStoreId)
		{
			if (string.IsNullOrWhiteSpace(itemStoreId))
				return 0;

			GameDatabase db = GameDatabase.Instance;
			if (db == null)
				return 0;

			GameItem item = null;
			// A category not listed in this switch leaves item null and ends in the error-and-zero
			// path below.
			switch (db.TryGetCategoryType(itemStoreId))
			{
				case InventoryItemType.Gear:
					item = db.TryGetGearItem(itemStoreId);
					break;
				case InventoryItemType.MinifigShard:
				case InventoryItemType.Minifig:
					item = db.TryGetMinifigShard(itemStoreId);
					break;
				case InventoryItemType.MinifigAbilityItem:
					item = db.TryGetMinifigAbilityItem(itemStoreId);
					break;
				case InventoryItemType.SetShard:
				case InventoryItemType.LegoSet:
					item = db.TryGetSetItem(itemStoreId);
					break;
				case InventoryItemType.Gacha:
				case InventoryItemType.Pack:
					// grab the tracking id from the tracking_packet file directly
					if (System.Enum.TryParse("TRACKING_ITEM_NAME_" + itemStoreId.ToUpper(), out TRACKING_ITEM_NAME packId))
					{
						return (int)packId;
					}
					break;
				case InventoryItemType.Currency:
					if (itemStoreId == "BrickSeparator") return 339584;
					if (itemStoreId == "Energy") return 360269;
					if (itemStoreId == "SoftCurrency") return 370823;
					// Any currency store id other than the three named above gets this shared
					// fallback id.
					return 360270;
			}

			if (item == null)
			{
				Common.LogUtils.Error("Unable to find item for StoreId: " + itemStoreId + " in TrackingEventHelper::GetInteralItemID");
				return 0;
			}

			// Here the internal tracking id is appended without upper-casing, so its case must
			// match the enum member exactly.
			if (System.Enum.TryParse("TRACKING_ITEM_NAME_" + item.InternalTrackingID, out TRACKING_ITEM_NAME_game_internal_id outputId))
			{
				return (int)outputId;
			}

			Common.LogUtils.Error("Failed to find TRACKING_ITEM_NAME_game_internal_id for item with StoreId: " + itemStoreId + " in TrackingEventHelper::GetInteralItemID");
			return 0;
		}

		public static TRACKING_CURRENCY ResolveCurrencyId(string currencyStoreId)
		{
			// Builds an upper-case search key by inserting an underscore before "Currency", e.g.
			// "SoftCurrency" gives "SOFT_CURRENCY". The input must contain "Currency", or Insert
			// throws.
			string searchString = currencyStoreId.Insert(currencyStoreId.IndexOf("Currency"), "_");
			searchString = searchString.ToUpper();

			List<string> allNames = System.Enum.GetNames(typeof(TRACKING_CURRENCY)).ToList();
			// Takes the first enum name that contains the key as a substring, in the order
			// GetNames returns them; no match falls back to the NA value.
			string result = allNames.Find(s => s.Contains(searchString));

			if (!string.IsNullOrWhiteSpace(result))
			{
				return (TRACKING_CURRENCY)System.Enum.Parse(typeof(TRACKING_CURRENCY), result);
			}

			return TRACKING_CURRENCY.TRACKING_CURRENCY_NA;
		}

		/// <summary>
		/// Only three state transitions are named: intro to action phase, intro to town square, and
		/// team selection (normal or PvP) to action phase. Every other pair returns NA.
		/// </summary>
		public static TRACKING_ACTION_NAME ResolveLoadingAction(GameState startState, GameState newState)
		{
			if (startState is GSIntroScene)
			{
				if (newState is GSActionPhase)
					return TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_FIRST_LAUNCH_TIME_TO_MAIN_MENU_TUTORIAL_IN_ACTION_PHASE;
				if (newState is GSTownSquare)
					return TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_NORMAL_LAUNCH_TIME_TO_MAIN_MENU_ACTION_PHASE_TUTORIAL;
			}
			else if (startState is GSTeamSelection || startState is GSPvpTeamSelection)
			{
				if (newState is GSActionPhase)
					return TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_MAIN_MENU_REACH_ACTION_PHASE;
			}

			return TRACKING_ACTION_NAME.TRACKING_ACTION_NAME_NA;
		}


		/// <summary>
		/// Builds the five per-slot minifig fields for one team. Player slots list the team's
		/// original minifigs minus allies and carry damage dealt and received from the latest
		/// battle log. Enemy slots carry only ids and are filled only in PvP; otherwise the list
		/// stays empty and all five report 0. Returns null when no action phase manager exists.
		/// </summary>
		private static SortedDictionary<string, object> FillMinifigBattleData(TeamId teamId, bool isPvP)
		{
			ActionPhaseManager apm = ActionPhaseManager.Instance;
			BattleStatisticsManager bsm = BattleStatisticsManager.Instance;

			if (apm == null)
			{
				Common.LogUtils.Error("Trying to track minifig data outside of Actionphase");
				return null;
			}

			SortedDictionary<string, object> returnDict = new SortedDictionary<string, object>();

			string trackIdStrPrefix = "";

			// don't send enemy minifig data for non pvp battles - that hides minifig presence
			List<MinifigAPController> relevantMinifigs = new List<MinifigAPController>();
			if (teamId == TeamId.Player)
			{
				trackIdStrPrefix = "minifigure0";

				var playerMinifigs = new List<MinifigAPController>(apm.PlayerTeam.OriginalMinifigs);
				// Allies are removed from a copy, so the team's own OriginalMinifigs list is left
				// unchanged.
				playerMinifigs.RemoveAll(f => f.TeamType == TeamId.Ally);
				relevantMinifigs = playerMinifigs;
			}
			else if (teamId == TeamId.Enemy)
			{
				trackIdStrPrefix = "enemy_minifigure0";

				if (isPvP)
					relevantMinifigs = apm.EnemyTeam.AllMinifigs.ToList();
			}

			// Sorting by tracking id ascending makes slot order independent of team order, so the
			// same lineup always fills the same slots.
			relevantMinifigs.Sort((a, b) => GetInternalItemID(a.StoreId).CompareTo(GetInternalItemID(b.StoreId)));

			// Exactly five slots are written, e.g. minifigure01_used through minifigure05_used;
			// empty slots report 0 and a sixth minifig would not be reported.
			for (int i = 0; i < 5; i++)
			{
				MinifigAPController controller = null;

				if (i < relevantMinifigs.Count)
				{
					controller = relevantMinifigs[i];
				}

				returnDict[trackIdStrPrefix + (i + 1).ToString() + "_used"] = controller != null ? GetInternalItemID(controller.StoreId) : 0;

				if (teamId != TeamId.Enemy)
				{
					// Damage is read from the most recent battle log indexed by controller; with
					// no controller or no statistics manager both values are 0.
					int bdd = controller != null && bsm != null ? bsm.BattleLogs.Last()[controller].TotalDamageDone : 0;
					int bdr = controller != null && bsm != null ? bsm.BattleLogs.Last()[controller].TotalDamageRecieved : 0;

					returnDict[trackIdStrPrefix + (i + 1).ToString() + "_damage_dealt"] = bdd;
					returnDict[trackIdStrPrefix + (i + 1).ToString() + "_damage_received"] = bdr;
				}
			}

			return returnDict;
		}

		/// <summary>
		/// Shared path for immediate events: it asserts that the manager exists and otherwise drops
		/// the event quietly through the null-conditional call.
		/// </summary>
		private static void SendEvent(TrackingEvent e)
		{
			LegoTrackingManager manager = LegoTrackingManager.Instance;
			Common.LogUtils.Assert(manager != null, "Trying to send an event when LegoTrackingManager is null!");

			manager?.AddInstantEventAsync(e);
		}
	}
}
