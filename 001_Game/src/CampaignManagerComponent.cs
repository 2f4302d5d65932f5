/*
 * Answers campaign, challenge and event questions for the game from the player's profile: whether
 * a campaign or battle is unlocked or complete, how many daily attempts a battle has left, and
 * whether it can be looted. Event data is built once by GetEventListData from PermanentEvents and
 * the database's event list, cached in mEventCampaigns, and reused by the lookups by id. Every
 * call to GetEventListData also appends each listed campaign id to EventIdQueue, which
 * GetNextEventId drains one at a time. Looting spends energy, records a completion, hands out
 * rewards and tells the server and achievements. Expiry and completion popups pop the game state
 * stack when closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using UserInterface;
using GameObject = Ixtarex.Engine.GameObject;

namespace Game
{
	[Ixtarex.Engine.ComponentAttribute("Campaign/Campaign Manager Component", false)]
	public class CampaignManagerComponent : GameComponent
	{
		/// <summary>
		/// Cached event list. It is null until GetEventListData first runs, and it is rebuilt when
		/// that method gets refresh or finds the list empty.
		/// </summary>
		private List<EventCampaignData> mEventCampaigns;
		
		/// <summary>
		/// Template path; the attribute ties it to the *.tx file pattern.
		/// </summary>
		[Ixtarex.Util.FileName("Template", "*.tx")]
		public string SelectionRoomTemplate { get; set; }

		/// <summary>
		/// Null when there is no application or no world, thanks to the null-conditional chain.
		/// </summary>
		public static CampaignManagerComponent Instance => Ixtarex.Engine.GameApplication.Instance?.World?.GetActiveComponent<CampaignManagerComponent>();

		/// <summary>
		/// Reads through CurrentCampaign, so it throws a NullReferenceException unless the current
		/// game state is a GSCampaignMap.
		/// </summary>
		public Campaign SelectedCampaign => CurrentCampaign.mCampaignMapController.SelectedCampaign;
		
		/// <summary>
		/// The as cast yields null when the active game state is of any other type.
		/// </summary>
		public GSCampaignMap CurrentCampaign => GameStateManager.Instance.CurrentGameState as GSCampaignMap;

		/// <summary>
		/// FIFO of campaign ids. It is filled by every GetEventListData call, including cached
		/// ones, so repeated calls queue the same ids again.
		/// </summary>
		private Queue<string> EventIdQueue = new Queue<string>();

		/// <summary>
		/// Builds the minifig selection screen data, prefilling the team and set last used for this
		/// campaign id, or an empty team and empty set name when none is recorded.
		/// </summary>
		public Components.UI.MinifigSelectionData GetMinifigSelectionData(BattleData data)
		{
			var actionManager = ActionPhaseDataManager.Instance;
			// With no action phase manager the battle can't be entered, so callers must handle a
			// null result.
			if (actionManager == null)
			{
				LogUtils.Error("Unable to enter battle. The ActionPhaseDataManager is null.");
				return null;
			}
			var profData = PlayerProfile.Instance.CampaignProfileData;
			var campaignId = ActionPhaseDataManager.Instance.CurrentCampaign.CampaignId;
			LogUtils.Assert(campaignId != null, "Mode is set to null. Did you forget to set it for this campaign?");
			// A null id is swapped for an empty string so the RecentTeams and RecentSets lookups
			// below always get a non-null key.
			campaignId = campaignId == null ? "" : campaignId;

			var result = new Components.UI.MinifigSelectionData()
			{
				SubTitle = Localization.CAMPAIGNS.MINIFIG_SELECTION_SUBTITLE,
				EnergyCost = data.Definition.EnergyCost,
				QuestType = "Campaign",
				SelectedMinifigs = profData.RecentTeams.ContainsKey(campaignId) ? profData.RecentTeams[campaignId] : new List<string>(),
				SelectedSet = profData.RecentSets.ContainsKey(campaignId) ? profData.RecentSets[campaignId] : "",
				Restrictions = data.Restrictions
			};
			return result;
		}

		//This needs to be here because sometimes BattleData gets destroyed
		public BattleData RecreateBattleData(CampaignMapController mapController, GSCampaignMap state)
		{
			// Builds a fresh BattleData for the map controller's current battle template, chapter
			// and chapter index, taking the unlocked flag from the map state.
			var result = new BattleData(base.GameObject, mapController.CurrentBattleTemplate, mapController.CurrentCampaignChapter, mapController.CurrentChapterIndex, state.IsBattleUnlocked(mapController.CurrentBattleTemplate));
			return result;
		}
		
		public List<Campaign> Campaigns { get; set; } = new List<Campaign>();

		public List<Challenge> Challenges { get; set; } = new List<Challenge>();
		
		/// <summary>
		/// GetEventListData iterates this list as Event, so each entry is expected to be an Event.
		/// </summary>
		public List<Campaign> PermanentEvents { get; set; } = new List<Campaign>();
		
		/// <summary>
		/// Delay in milliseconds; 0 means no delay.
		/// </summary>
		public int ChaptersPanelEntryDelayMS { get; set; } = 0;

		//This is to simplify loading campaigns one at a time and setting up their data.
		public bool IsCampaignUnlocked(Campaign campaign)
		{
			// Challenges ignore progression: they are unlocked only on the weekdays listed in
			// DaysRunning, judged by server time.
			if (campaign is Challenge challenge)
			{
				var time = ServerTimeManager.GetInstance().GetCurrentTime();
				return challenge.DaysRunning.Contains(time.DayOfWeek);
			}
			// Any other campaign counts as unlocked once the profile holds a progression entry for
			// its id.
			return PlayerProfile.Instance.CampaignProgressionData.ContainsKey(campaign.CampaignId);
		}

		public bool IsCampaignComplete(Campaign campaign)
		{
			if (campaign == null)
				return false;
			// On a miss, TryGetValue leaves chapterList null, which the next check treats as not
			// complete.
			PlayerProfile.Instance.CampaignProgressionData.TryGetValue(campaign.CampaignId, out var chapterList);
			// Example: a campaign with 3 chapters but only 2 progression entries is reported
			// incomplete without checking battles.
			if (chapterList == null || campaign.Chapters.Count != chapterList.Count)
				return false;																		//shortcut if the Campaign isn't complete, or unlocked;
			// Complete only when every battle template of every chapter is marked complete in the
			// matching chapter entry.
			for (int i = 0; i < campaign.Chapters.Count; ++i)
			{
				var completedChapterData = chapterList[i];
				foreach (string battleDefTemplatePath in campaign.Chapters[i].BattleDefTemplates)
				{
					if (!completedChapterData.IsBattleComplete(battleDefTemplatePath))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// A battle unlocks when its predecessor is complete. Example: chapter 1, battle 0, with
		/// one progression entry: no entry exists for chapter 1, so the last battle of chapter 0
		/// must be complete.
		/// </summary>
		public bool IsBattleUnlocked(Campaign campaign, int chapter, int battle)
		{
			var result = false;
			if (IsCampaignUnlocked(campaign))
			{
				PlayerProfile.Instance.CampaignProgressionData.TryGetValue(campaign.CampaignId, out var chapterList);			//chapters represent if the campaign is complete
				var prevBattlePath = string.Empty;
				// The chapter already has a progression entry, so its own battles decide.
				if (chapterList != null && chapterList.Count > chapter)
				{
					//the battle before this one is definitely complete
					if (battle == 0)
					{
						// The first battle of a chapter that already has an entry is always open.
						result = true;
					}
					else
					{
						// Example: battle 2 needs the battle at index 1 in the same chapter to be
						// complete.
						prevBattlePath = campaign.Chapters[chapter].BattleDefTemplates[battle - 1];
						result = chapterList[chapter].IsBattleComplete(prevBattlePath);
					}
				}
				else
				{
					// With no entry for this chapter, only its first battle can unlock; later
					// battles stay locked.
					if (battle == 0)
					{
						//if this is the first battle in the first chapter, its unlocked. Campaigns can't be nothing
						if (chapter == 0)
						{
							// The first battle of the first chapter is open as soon as the
							// campaign is unlocked, even with no progression.
							result = true;
						}
						else if (chapterList != null && chapter - 1 < chapterList.Count)
						{
							//chapter is not unlocked. the battle can be unlocked if the last battle in the previous chapter is complete, or this is the first battle.
							var prevChapter = campaign.Chapters[chapter - 1];
							// Uses the last battle template of the previous chapter as the gate.
							prevBattlePath = prevChapter.BattleDefTemplates[prevChapter.BattleDefTemplates.Count - 1];
							result = chapterList[chapter - 1].IsBattleComplete(prevBattlePath);
						}
					}
				}
			}

			return result;
		}
		
		/// <summary>
		/// Returns the event list, rebuilding it when asked, when it is null or when it is empty.
		/// </summary>
		public List<EventCampaignData> GetEventListData(bool refresh = false)
		{
			// A null list makes the ?.Count comparison false, so the rebuild branch runs.
			if (mEventCampaigns?.Count > 0 && !refresh)
			{
				mEventCampaigns.ForEach(x => EventIdQueue.Enqueue(x.Campaign.CampaignId));
				return mEventCampaigns;
			}
			else
			{
				// Rebuild starts with permanent events, then adds the database's live events.
				mEventCampaigns = new List<EventCampaignData>();
				
				foreach (Event evt in PermanentEvents)
				{
					var eventData = new EventCampaignData();
					eventData.EventName = evt.CampaignId;
					evt.EventId = $"localEvent_{eventData.TemplateName}";
					eventData.Campaign = evt;
					eventData.Replayable = false;
					// LocTabName is the part of DescriptionLoc before the first dot.
					eventData.LocTabName = evt.DescriptionLoc.Split('.')[0]; //weird naming system
					eventData.EarnImage = GameDatabase.Instance.GetItemImage(eventData.Campaign.RewardIconStoreId);
					// Locked only when GetLocks returns an object whose CheckRemainingLocks is
					// false; a null lock object compares as not equal to false, so the event stays
					// unlocked.
					eventData.EventLocked = evt.GetLocks()?.CheckRemainingLocks() == false; 
					// Permanent events get today's UTC start and no end time.
					eventData.EventTimeInfo.SetStartTime(evt.CampaignId, TimeUtils.GetStartOfToday(DateTimeKind.Utc));
					// Registers a currency item for this event's energy id only once, so repeated
					// rebuilds don't add duplicates.
					if (!GameDatabase.Instance.IsEventCurrencyItemAdded(eventData.Campaign.EnergyUsed))
					{
						CurrencyItem item = new CurrencyItem();
						item.StoreImage = "icon_energy";
						item.StoreId = eventData.Campaign.EnergyUsed;
						item.LocSingular = "ITEMS.ENERGY";
						item.LocDescription = "ITEMS.ENERGY_DESC";
						GameDatabase.Instance.AddEventCurrencyItem(item);
					}
					// First sighting of this event: unlock it, seed energy, and report both to the
					// server.
					if (!PlayerProfile.Instance.CampaignProgressionData.ContainsKey(evt.CampaignId))
					{
						PlayerProfile.Instance.CampaignProfileData.UnlockCampaign(eventData.Campaign);
						if (!PlayerProfile.Instance.InventoryData.Items.ContainsKey(eventData.Campaign.EnergyUsed)) {
							// Energy is granted only when the inventory has no entry for this
							// energy id yet.
							PlayerProfile.Instance.InventoryData.AddEnergy(999, eventData.Campaign.EnergyUsed, true);
						}
						// Sends the current energy count, cast to int, along with the unlock.
						TorNetServerManager.Instance.SendUnlockCampaign(eventData.Campaign,
							(int) PlayerProfile.Instance.InventoryData.ItemCount(
								eventData.Campaign.EnergyUsed));//Sending a message to the server about the updated values, otherwise it will reset to what the local data is
					}
					
					mEventCampaigns.Add(eventData);
				}
				
				//This will clear any potential wrong data 
				var expiredEvents = GameDatabase.Instance.EventsCampaignDataList.Values
					.Where(e => e?.Campaign != null && TimeUtils.HasUnixTimePassed(e.EndTime)).Select(e => e.Campaign.EventId).ToList();
				// Expired ids are collected into a list first, so entries are removed outside the
				// enumeration of the database's values.
				foreach (var expiredEvent in expiredEvents)
					GameDatabase.Instance.TryRemoveEventById(expiredEvent);
			
				foreach (EventCampaignData evt in GameDatabase.Instance.EventsCampaignDataList.Values)
				{
					// The event's template is instantiated under the world root only to read its
					// Event component.
					var campaignObject = TemplateUtils.CreateObject(Ixtarex.Engine.GameApplication.Instance.World.Root, evt.FullTemplate);
					if (campaignObject != null)
					{
						Event e = campaignObject?.GetComponent<Event>();
						// The database's sem_id becomes the event id, and replayability is copied
						// from the database entry.
						e.EventId = evt.sem_id;
						e.IsReplayable = evt.Replayable;
						evt.Campaign = e;
						evt.LocTabName = e.DescriptionLoc.Split('.')[0]; //weird naming system
						evt.EarnImage = GameDatabase.Instance.GetItemImage(evt.Campaign.RewardIconStoreId);
						evt.EventLocked = e.GetLocks()?.CheckRemainingLocks() == false;
						// Start and end come from Unix timestamps stored in the database entry.
						evt.EventTimeInfo.SetStartTime(e.CampaignId, TimeUtils.UnixTimeStampToDateTime(evt.StartTime));
						evt.EventTimeInfo.SetEndTime(e.CampaignId, TimeUtils.UnixTimeStampToDateTime(evt.EndTime));
						if (!GameDatabase.Instance.IsEventCurrencyItemAdded(evt.Campaign.EnergyUsed))
						{
							CurrencyItem item = new CurrencyItem();
							item.StoreImage = "icon_energy";
							item.StoreId = evt.Campaign.EnergyUsed;
							item.LocSingular = "ITEMS.ENERGY";
							item.LocDescription = "ITEMS.ENERGY_DESC";
							GameDatabase.Instance.AddEventCurrencyItem(item);
						}
						// Same first-sighting unlock, energy seeding and server report as for
						// permanent events.
						if (!PlayerProfile.Instance.CampaignProgressionData.ContainsKey(e.CampaignId))
						{
							PlayerProfile.Instance.CampaignProfileData.UnlockCampaign(evt.Campaign);
							if (!PlayerProfile.Instance.InventoryData.Items.ContainsKey(evt.Campaign.EnergyUsed)) {
								PlayerProfile.Instance.InventoryData.AddEnergy(999, evt.Campaign.EnergyUsed, true);
							}
							TorNetServerManager.Instance.SendUnlockCampaign(evt.Campaign,
								(int) PlayerProfile.Instance.InventoryData.ItemCount(
									evt.Campaign.EnergyUsed));//Sending a message to the server about the updated values, otherwise it will reset to what the local data is
						}
						mEventCampaigns.Add(evt);
						campaignObject?.Destroy();	//this is a utility object so we destroy it.
					}
				}
				// Queues every rebuilt event's campaign id for GetNextEventId.
				mEventCampaigns.ForEach(x => EventIdQueue.Enqueue(x.Campaign.CampaignId));
				return mEventCampaigns;
			}
		}

		public string GetNextEventId()
		{
			// Returns null once the queue is empty.
			if (EventIdQueue.Count > 0)
				return EventIdQueue.Dequeue();
			return null;
		}

		/// <summary>
		/// Lookup by campaign id; with refresh true it rebuilds the list first, and it queues ids
		/// either way.
		/// </summary>
		public EventCampaignData GetEventCampaignByCampaignId(string campaignId, bool refresh = false)
		{
			return GetEventListData(refresh)?.Find(evt => evt.Campaign.CampaignId == campaignId);
		}
		
		/// <summary>
		/// Matches on EventName, which permanent events set to their CampaignId.
		/// </summary>
		public EventCampaignData GetEventCampaignById(string eventId, bool refresh = false)
		{
			return GetEventListData(refresh)?.Find(evt => evt.EventName == eventId);
		}


		/// <summary>
		/// Buys a reset of this node's completions with hard currency; below SkipTimerCost nothing
		/// changes and false is returned.
		/// </summary>
		public bool TryRefreshBattleAttempts(string campaignId, BattleDefinition battleDef, int chapterIndex)
		{
			PlayerProfile playerData = PlayerProfile.Instance;
			var itemCount = playerData.InventoryData.ItemCount("HardCurrency");

			if (itemCount < battleDef.SkipTimerCost)
			{
				return false;
			}
			else
			{ 
				// Completions are reset before the currency is spent; the balance from the spend
				// feeds the tracking event.
				playerData.CampaignProfileData.ResetSpecificNodeCompletions(campaignId, battleDef,
					chapterIndex);
				var balanceLeft = playerData.InventoryData.SpendHardCurrency(battleDef.SkipTimerCost);

				TrackingEventHelper.CreateCurrencySpentEvent(TRACKING_CURRENCY.TRACKING_CURRENCY_HARD_CURRENCY,
					battleDef.SkipTimerCost, 0, 0, 0, TRACKING_SCREEN.TRACKING_SCREEN_PVP_SELECTION,
					TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_CAMPAIGN_QUOTA_REFRESH, balanceLeft);
				
				return true;
			}
		}
		
		/*
		 * Each Campaign's Chapters consists of Battles. This method determines how many more times you can attempt a certain battle. 
		 * It doesn't consider the campaign progression (settatus), because that changes how the player plays the game, while not being implicitly restricted from replaying battles.
		 * Furthermore, it's up to the UI to determine how the campaign progression can allow the player to attempt a battle.
		 */
		public int GetRemainingNodeAttempts(string campaignId, BattleDefinition battleDef, string battleTemplatePath, int chapterIndex,
			int nodeIndex)
		{
			// Remaining attempts are the cap minus used attempts, floored at 0. The cap comes from
			// the event if one overrides it, else from the default caps for the node type, else 1.
			var playerProfile = PlayerProfile.Instance;
			var campaignProfile = playerProfile.CampaignProfileData;
			var chapterData = campaignProfile.GetChapterCompletionData(campaignId, chapterIndex);
			var usedAttempts = 0;
			//how many times the battle def has been completed
			
			if (chapterData != null)
			{
				//if it cant find it, then the battle hasn't been completed
				var completedBattleData = chapterData.CompletedBattleData.ContainsKey(battleTemplatePath) ? chapterData.CompletedBattleData[battleTemplatePath] : null;
				if (completedBattleData != null)
				{
					// Used attempts start as this battle's daily completions in this chapter, or 0
					// when there is no record.
					usedAttempts = completedBattleData.DailyCompletions;
				}
			}
			
			var maxAttempts = 0;

			// This lookup goes through GetEventListData, so it may rebuild the event list and it
			// queues ids again.
			var attemptEvent = GetEventCampaignByCampaignId(campaignId);
			
			if (attemptEvent != null)
			{
				//Check to see if there is an event which overrides each battle
				if (attemptEvent.CurEventType == EventCampaignData.SemEventType.Shared)
				{
					// Changes NodeType on the passed definition, which the default cap lookup
					// below reads.
					battleDef.NodeType = CampaignCapKeys.NodeCapType.EventShared;
					
					//fixing remaining attempts in the older events
					if (PermanentEvents.Contains(attemptEvent.Campaign))
					{
						maxAttempts = 1000; //effectively unlimited
					}
					else
					{
						// The event's shared cap applies only when it is positive; otherwise the
						// default cap is used.
						var eventMaxAttempts = (attemptEvent as SharedEventCampaignData).MaxSharedCompletions;
						if (eventMaxAttempts > 0)
							maxAttempts = eventMaxAttempts;
					}
				}
				else if (attemptEvent.CurEventType == EventCampaignData.SemEventType.PerNode)
				{
					battleDef.NodeType = CampaignCapKeys.NodeCapType.EventNormal;
					var eventCampaignData = attemptEvent as PerNodeEventCampaignData;
					//set to a default, and set it from the node's data below (hard/easy)
					var eventMaxAttempts = 0;
					if (eventCampaignData.HasOverrideForNode(chapterIndex, nodeIndex))
					{
						// Per-node caps are keyed by chapter index, then node index.
						eventMaxAttempts = eventCampaignData.NodeOverrides[chapterIndex][nodeIndex].MaxPlaysAmount;
					}

					if (eventMaxAttempts > 0)
						maxAttempts = eventMaxAttempts;
				} else if (attemptEvent.CurEventType == EventCampaignData.SemEventType.Energy)
				{
					battleDef.NodeType = CampaignCapKeys.NodeCapType.EventNormal;
					var eventCampaignData = attemptEvent as EnergyEventCampaignData;
					//set to a default, and set it from the node's data below (hard/easy)
					var eventMaxAttempts = 0;
					if (eventCampaignData.HasOverrideForNode(chapterIndex, nodeIndex))
					{
						// Energy events use the same per-node override shape as per-node events.
						eventMaxAttempts = eventCampaignData.NodeOverrides[chapterIndex][nodeIndex].MaxPlaysAmount;
					}

					if (eventMaxAttempts > 0)
						maxAttempts = eventMaxAttempts;
				}
			}
			
			// A missing key leaves maxAttempts at 0, which becomes 1 below.
			if (maxAttempts == 0)
				GameDatabase.Instance.DefaultNodeCaps.TryGetValue(CampaignCapKeys.ToCapString(battleDef.NodeType),
					out maxAttempts);

			//Shared node types are different from normal node types, in that the campaignId must be considered (this battle isn't shared, but the attempts are). 
			if (battleDef.IsSharedNodeType)
			{
				// Shared nodes count the campaign-wide daily total instead of this battle's count;
				// a missing key sets it to 0.
				campaignProfile.DailyCompletions.TryGetValue(campaignId, out usedAttempts);		//complete attempts
			}
			

			//This doesn't happen everytime, its more correct to see this variable as the attempt caps that define how many attempts you have for that battle.
			//If you have 1 attempt, maxAttempts = 1.
			maxAttempts = maxAttempts == 0 ? 1 : maxAttempts;
			
			// A negative cap is only logged; the Math.Max below then returns 0.
			if (maxAttempts < 0)
			{
				LogUtils.Error("The attemptCap for the current node is < 0 for battle: " + battleDef.BattleFieldTemplatePath);
			}

			// Example: a cap of 5 with 3 used gives 2; with 7 used it gives 0.
			return Math.Max(maxAttempts - usedAttempts, 0);
		}

		/// <summary>
		/// Challenges skip event overrides and per-battle counts, using only the default cap for
		/// nodeCap and the campaign's daily total.
		/// </summary>
		public int GetChallengeRemainingNodeAttempts(string campaignId, CampaignCapKeys.NodeCapType nodeCap)
		{
			var campaignProfile = PlayerProfile.Instance.CampaignProfileData;

			var usedAttempts = default(int);
			//how many times the battle has been completed
			var maxAttempts = default(int);
			
			GameDatabase.Instance.DefaultNodeCaps.TryGetValue(CampaignCapKeys.ToCapString(nodeCap), out maxAttempts);
			campaignProfile.DailyCompletions.TryGetValue(campaignId, out usedAttempts);

			//This doesn't happen everytime, its more correct to see this variable as the attempt caps that define how many attempts you have for that battle.
			//If you have 1 attempt, maxAttempts = 1.
			maxAttempts = maxAttempts == 0 ? 1 : maxAttempts;
			
			if (maxAttempts < 0)
			{
				LogUtils.Error("The attemptCap is < 0 for challenge: " + campaignId);
			}

			// Example: a missing cap becomes 1, so 0 used gives 1 attempt and 1 used gives 0.
			return Math.Max(maxAttempts - usedAttempts, 0);
		}

		/// <summary>
		/// A battle can be looted only with chapter data, a live definition, CanLoot set, a star
		/// rating of at least 3 and attempts remaining.
		/// </summary>
		public bool GetCanLootBattle(Campaign campaign, ChapterCompletionData chapterData, int chapterIndex, BattleDefinition battleDef)
		{
			// IndexOf gives -1 when the template is not in this chapter, and that value is passed
			// on as the node index.
			var nodeIndex = campaign.Chapters[chapterIndex].BattleDefTemplates.IndexOf(battleDef.TemplatePath);
			// Computed before the other checks, so it runs, and may change NodeType, even when
			// looting is refused.
			var remainingAttempts = GetRemainingNodeAttempts(campaign.CampaignId, battleDef, battleDef.TemplatePath, chapterIndex, nodeIndex);

			if (chapterData == null)
				return false;

			if (battleDef.Destroyed)
			{
				LogUtils.Error("Please investigate why the battle definition is unrooted at this point.");
				return false;
			}

			if (!battleDef.CanLoot)
				return false;

			var defData = chapterData.CompletedBattleData.ContainsKey(battleDef.TemplatePath)
				? chapterData.CompletedBattleData[battleDef.TemplatePath]
				: null;

			if (defData == null || defData.StarRating < 3)
				return false;

			if (remainingAttempts <= 0)
				return false;

			return true;
		}

		/// <summary>
		/// Auto-completes a battle for its loot cost; returns false only when energy is short.
		/// </summary>
		public bool TryLootBattle(Campaign campaign, BattleData data, BattleDefinition def, Action<IEnumerable<RewardInfo>> showRewardsUIAction)
		{
			var currentEnergy = PlayerProfile.Instance.InventoryData.ItemCount(campaign.EnergyUsed);

			// Short on energy: show the buy/cancel popup and return without spending anything.
			if (def.LootCost > currentEnergy)
			{
				var popup = new Components.UI.InsufficientEnergyPopupController(campaign.EnergyUsed);
				popup.OnBuy += () => EnergyUtils.TryPurchaseCampaignEnergy(campaign, TRACKING_SCREEN.TRACKING_SCREEN_NOT_ENOUGH_RESOURCES);
				popup.OnCancel += () => TrackingEventHelper.CreateEnergyRefreshedEvent(TRACKING_REFRESH_LOCATION.TRACKING_REFRESH_LOCATION_OUT_OF_ENERGY, campaign.EnergyUsed, false);
				popup.PushOnTop();
				return false;
			}

			var actionManager = ActionPhaseDataManager.Instance;
			
			// The current battle must be set first, because the rewards below are read from it.
			actionManager.SetCurrentCampaignBattle(data.Path, data.ChapterIndex);
			
			var rewards = actionManager.CurrentBattle.GetRewards();
			var rewardInfos = rewards?.GetRewards();

			var source = TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_CAMPAIGN_QUEST_COMPLETED;
			// The tracking income source depends on the action manager's current campaign type.
			if (actionManager.CurrentType == ActionPhaseModeComponent.CampaignEventType.Event)
				source = TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_TLE_QUEST_COMPLETED;
			else if (actionManager.CurrentType == ActionPhaseModeComponent.CampaignEventType.Challenge)
				source = TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_CHALLENGE_COMPLETED;

			var profile = PlayerProfile.Instance;
			profile.SpendEnergy(actionManager.CurrentCampaign.EnergyUsed, def.LootCost);
			// Recorded with a rating of 3, which keeps the battle above GetCanLootBattle's star
			// threshold.
			profile.CampaignProfileData.CompleteBattle(campaign, data.ChapterIndex, data.Path, 3);

			// Only rewards with a positive ActualAmount are shown in the rewards UI.
			if (rewards != null && rewardInfos.Count > 0)
			{
				showRewardsUIAction?.Invoke(rewards.Rewards.Where(r => r.ActualAmount > 0));
				
				RewardUtils.TryGiveLootRewards(actionManager.CurrentCampaign, data, def.LootCost, rewardInfos, source);
				
			}
			// The server is told even when there are no rewards; the call is skipped if there is
			// no server manager.
			TorNetServerManager.Instance?.SendLootBattle(campaign, data.Path, data.ChapterIndex, def.LootCost, rewardInfos);
			AchievementManager.Instance.UpdateAchievements(ActivitySubType.AutoLootBattle, 1);
			// Quest and hard-node achievements count only for regular campaigns; challenges count
			// as challenge completions.
			if (campaign.EventType == ActionPhaseModeComponent.CampaignEventType.None)
			{
				AchievementManager.Instance.UpdateAchievements(ActivitySubType.CompleteQuest, 1, new List<string> {campaign.CampaignId});
				if (def.NodeType == CampaignCapKeys.NodeCapType.Hard)
				{
					AchievementManager.Instance.UpdateAchievements(ActivitySubType.CompleteHardNode, 1,
						new List<string> {campaign.CampaignId});
				}
			}
			else if (campaign.EventType == ActionPhaseModeComponent.CampaignEventType.Challenge) 
			{
				AchievementManager.Instance.UpdateAchievements(ActivitySubType.CompleteChallenge, 1, new List<string> {campaign.CampaignId});
			}

			return true;
		}

		/// <summary>
		/// When the campaign is inactive, shows an expiry popup and returns true; closing it pops
		/// back to the resource finder if that state is on the stack, else to the selection screen
		/// for the campaign type.
		/// </summary>
		public bool TryShowEventExpiryPopup(Campaign campaign)
		{
			if (!campaign.IsActive)
			{
				var lockedPopup = new Components.UI.LockedPopupController();
				lockedPopup.PushOnTop();
				lockedPopup.SetButtonText(Localization.ENTRY.BUTTON_OK);
				switch (campaign.EventType)
				{
					case ActionPhaseModeComponent.CampaignEventType.Challenge:
						lockedPopup.SetTitle(Localization.CAMPAIGNS.CHALLENGE_EXPIRED_TITLE);
						lockedPopup.SetDescription(Localization.CAMPAIGNS.CHALLENGE_EXPIRED_INFO);
						if (GameStateManager.Instance.HasState<GSResourceFinder>())
							lockedPopup.OnClose += GameStateManager.Instance
								.PopUntilState<GSResourceFinder>;
						else
							lockedPopup.OnClose += GameStateManager.Instance
								.PopUntilState<GSChallengeSelection>;
						return true;
					case ActionPhaseModeComponent.CampaignEventType.Event:
						lockedPopup.SetTitle(Localization.CAMPAIGNS.EVENT_EXPIRED_TITLE);
						lockedPopup.SetDescription(Localization.CAMPAIGNS.EVENT_EXPIRED_INFO);
						if (GameStateManager.Instance.HasState<GSResourceFinder>())
							lockedPopup.OnClose +=
								GameStateManager.Instance.PopUntilState<GSResourceFinder>;
						else
							lockedPopup.OnClose += GameStateManager.Instance.PopUntilState<GSEventSelection>;
						return true;
					default:
						// An inactive campaign of another type is treated like an expired event,
						// but it returns to campaign selection.
						LogUtils.Error("Somehow the campaign isn't active. Is this meant to be an event?");
						lockedPopup.SetTitle(Localization.CAMPAIGNS.EVENT_EXPIRED_TITLE);
						lockedPopup.SetDescription(Localization.CAMPAIGNS.EVENT_EXPIRED_INFO);
						if (GameStateManager.Instance.HasState<GSResourceFinder>())
							lockedPopup.OnClose += GameStateManager.Instance.PopUntilState<GSResourceFinder>;
						else
							lockedPopup.OnClose += GameStateManager.Instance
								.PopUntilState<GSCampaignSelection>;
						return true;
				}
			}

			return false;
		}

		public void ShowEventCompletePopup()
		{
			// Closing it returns to the resource finder if that state is on the stack, else to
			// event selection.
			var lockedPopup = new Components.UI.LockedPopupController();
			lockedPopup.PushOnTop();
			lockedPopup.SetButtonText(Localization.ENTRY.BUTTON_OK);
			lockedPopup.SetTitle(Localization.CAMPAIGNS.EVENT_COMPLETED_TITLE);
			lockedPopup.SetDescription(Localization.CAMPAIGNS.EVENT_COMPLETED_INFO);
			if (GameStateManager.Instance.HasState<GSResourceFinder>())
				lockedPopup.OnClose += GameStateManager.Instance.PopUntilState<GSResourceFinder>;
			else
				lockedPopup.OnClose += GameStateManager.Instance.PopUntilState<GSEventSelection>;
		}
	}
}
