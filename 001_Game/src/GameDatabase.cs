/*
 * Keeps the game's design data and its live event state in one world component. Assigning
 * MetaDatabasePath loads a spreadsheet workbook, and the MetaDatabase setter fills lookup tables
 * such as experience and cost curves, timers, name parts and countries. It then calls
 * OnDatabaseTableChanged, which builds item definitions per InventoryItemType, minifig and set
 * details from their own workbooks, gacha and loot tables, and energy and cap values; TablesLoaded
 * notifications rerun that method later. OnCreate registers social event callbacks, which are
 * posted to the world context and turned into campaign data, daily login data and a leaderboard
 * id, and listeners are told through the public delegates. CRM config refreshes may overwrite node
 * caps once, and SetDailyStreak picks the player's next daily streak group from the same config or
 * from a spreadsheet default.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Common;
using System.Runtime.Serialization.Json;
using System.Text;
using UserInterface;
using Ixtarex.Util;

using Newtonsoft.Json.Linq;


namespace Game
{
	/// <summary>
	/// Registered as a global component of the world; other code reaches the single per-world
	/// instance through the static Instance property.
	/// </summary>
	[Component("World/Scene/GameDatabase", false)]
	public sealed class GameDatabase : GameComponent
	{
		/// <summary>
		/// Subscribes to CRM config refreshes and creates the social events observer with the
		/// changed, new and removed callbacks below.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();

			OizysManager.Instance.OnlineSystemManager.CrmConfigRefreshedObservers += CrmConfigRefreshed;

			lannelia.CELibSystem celib = OizysManager.GetSystem<lannelia.CELibSystem>();
			// The observer is kept in obs so that OnDestroy can unregister the same instance that
			// was registered here.
			obs = new lannelia.SocialEventsObserver(Events_ChangedCB, Events_NewCB, Events_RemovedCB);
			celib.RegisterEventsObserver(obs);
		}

		/// <summary>
		/// Mirrors OnCreate in reverse order; the ?. skips unregistering when GetSystem returns no
		/// events system.
		/// </summary>
		protected override void OnDestroy()
		{
			OizysManager.Instance.OnlineSystemManager.CrmConfigRefreshedObservers -= CrmConfigRefreshed;

			lannelia.CELibSystem celib = OizysManager.GetSystem<lannelia.CELibSystem>();
			celib?.UnregisterEventsObserver(obs);

			base.OnDestroy();
		}

		/// <summary>
		/// Replaces the stored SocialEvent for each id in the list, adding it if the id was unseen.
		/// Campaign data, daily login data and the leaderboard id are left alone, so a changed
		/// event keeps whatever AddEvent built when it first arrived.
		/// </summary>
		private void Events_ChangedCB(List<lannelia.SocialEvent> list)
		{
			// The list is handled in a callback posted to the world's context rather than inline;
			// a null or empty list does nothing.
			GameApplication.Instance.World.Context.Post((_) =>
			{
				if (list != null && list.Count > 0)
				{
					LogUtils.Info("[EVENTS] Got changed event callback!");
					foreach (var ev in list)
					{
						// The indexer overwrites or inserts, so a changed event never throws on a
						// duplicate id the way Add would.
						EventsDataList[ev.EventID] = ev;
					}
				}
			}, null);
		}

		/// <summary>
		/// Runs AddEvent for every new event and remembers the leaderboard id of the last event in
		/// the list that yields a non-empty one. Events without a leaderboard id leave
		/// LeaderboardEventId as it was.
		/// </summary>
		private void Events_NewCB(List<lannelia.SocialEvent> list)
		{
			GameApplication.Instance.World.Context.Post((_) =>
			{
				if (list != null && list.Count > 0)
				{
					LogUtils.Info("[EVENTS] Got new event callback!");
					foreach (var ev in list)
					{
						AddEvent(ev);
						// AddEvent runs first, so the leaderboard id is taken even when AddEvent
						// ignored the event as already known.
						var leaderboardIdFromSocialEvent = SocialEventUtils.GetLeaderboardIdFromSocialEvent(ev);
						if (!string.IsNullOrEmpty(leaderboardIdFromSocialEvent))
						{
							LeaderboardEventId = SocialEventUtils.GetLeaderboardIdFromSocialEvent(ev);
						}
					}
				}
			}, null);
		}

		/// <summary>
		/// Removes each listed event through RemoveEvent, which ignores ids that are not currently
		/// stored.
		/// </summary>
		private void Events_RemovedCB(List<lannelia.SocialEvent> list)
		{
			GameApplication.Instance.World.Context.Post((_) =>
			{
				if (list != null && list.Count > 0)
				{
					LogUtils.Info("[EVENTS] Got removed event callback!");
					foreach (var ev in list)
					{
						RemoveEvent(ev);
					}
				}
			}, null);
		}

		/// <summary>
		/// Turns a newly announced event into game state, once per event id: a call for an id
		/// already in EventsDataList does nothing. The event's _template field holds a JSON string
		/// whose category decides the handling; an empty template skips straight to storing the raw
		/// event.
		/// </summary>
		private void AddEvent(lannelia.SocialEvent ev)
		{
			if (!EventsDataList.ContainsKey(ev.EventID))
			{
				// The template is a JSON object nested as a string, so it is read as text and
				// parsed separately from InternalJson.
				string template = ev.InternalJson.SafeGetString("_template", string.Empty);

				if (template != string.Empty)
				{
					var json = JObject.Parse(template);
					var category = json["category"].ToString();

					// Campaign categories build their data object and register it only once its
					// FullTemplate asset is present. When the file is absent it is fetched as
					// downloadable content and the callback adds it on success, so
					// EventsCampaignDataList and OnCampaignEventAdded can lag behind
					// EventsDataList, and a failed load leaves the raw event stored with no
					// campaign data.
					if (category == "sem_lego_shared_event")
					{
						var data = new SharedEventCampaignData();
						data.ParseEventData(ev);
                        if (!GlfStream.Exists(data.FullTemplate))
                        {
                            DLCManager.Instance.LoadDLCFromFilePath(data.FullTemplate, (string dlcPath, bool result) =>
                            {
                                if (result) //if content has successfully loaded then we create the event
                                {
                                    // Add throws if campaign data for this id already exists; the
                                    // outer ContainsKey check on EventsDataList is what keeps a
                                    // second AddEvent from reaching here.
                                    EventsCampaignDataList.Add(ev.EventID, data);
                                    OnCampaignEventAdded?.Invoke(this, data);
                                }
                            }); 
                        }
                        else
                        {
                            EventsCampaignDataList.Add(ev.EventID, data);
                            OnCampaignEventAdded?.Invoke(this, data);
                        }

                    }

                    // Same flow as the shared category above, producing per-node campaign data.
                    if (category == "sem_lego_per_node_event")
                    {
                        var data = new PerNodeEventCampaignData();
                        data.ParseEventData(ev);
                        if (!GlfStream.Exists(data.FullTemplate))
                        {
                            DLCManager.Instance.LoadDLCFromFilePath(data.FullTemplate, (string dlcPath, bool result) =>
                            {
                                if (result) //if content has successfully loaded then we create the event
                                {
                                    EventsCampaignDataList.Add(ev.EventID, data);
                                    OnCampaignEventAdded?.Invoke(this, data);
                                }
                            });
                        }
                        else
                        {
                            EventsCampaignDataList.Add(ev.EventID, data);
                            OnCampaignEventAdded?.Invoke(this, data);
                        }

                    }

                    // Same flow again, producing energy campaign data.
                    if (category == "sem_lego_energy_event")
                    {
                        var data = new EnergyEventCampaignData();
                        data.ParseEventData(ev);
                        if (!GlfStream.Exists(data.FullTemplate))
                        {
                            DLCManager.Instance.LoadDLCFromFilePath(data.FullTemplate, (string dlcPath, bool result) =>
                            {
                                if (result) //if content has successfully loaded then we create the event
                                {
                                    EventsCampaignDataList.Add(ev.EventID, data);
                                    OnCampaignEventAdded?.Invoke(this, data);
                                }
                            });
                        }
                        else
                        {
                            EventsCampaignDataList.Add(ev.EventID, data);
                            OnCampaignEventAdded?.Invoke(this, data);
                        }

                    }

                    // A daily login event replaces the profile's calendar only when it is not
                    // already the current event, its month equals the current local month, and the
                    // profile does not already hold data for that month. Example: the profile
                    // holds month 5 data from another event and a month 5 event arrives during
                    // month 5; the method returns at the month check and changes nothing.
                    if (category == "sem_lego_daily_login_event")
                    {
						if(PlayerProfile.Instance.DailyLoginData.CurrEventId != ev.EventID)
						{
                            var data = DailyLoginData.ParseEvent(ev);
                            if (TimeUtils.GetCurrentLocalTime().Month == data.Month)
                            {
								// This return and the one below leave the method before the raw
								// event is stored, so the same id is examined again if it is
								// announced later.
								if (PlayerProfile.Instance.DailyLoginData != null &&
									PlayerProfile.Instance.DailyLoginData.Month == data.Month)
									return;

                                PlayerProfile.Instance.DailyLoginData = data;
                                // The new calendar is sent to the game server, and listeners are
                                // told only after the profile field has been replaced.
                                TorNetServerManager.Instance.SendSetNewDailyCalendar(data);
                                OnDailyEventDataChanged?.Invoke();
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                }
				// Reached for every category except the daily login early returns; campaign events
				// are stored here even while their content is still loading.
				EventsDataList[ev.EventID] = ev;
			}
		}

		/// <summary>
		/// Public removal by id: returns false when the id is not stored, otherwise runs the same
		/// path as a removal callback and returns true.
		/// </summary>
		public bool TryRemoveEventById(string eventId)
		{
			if (EventsDataList.ContainsKey(eventId))
			{
				lannelia.SocialEvent socialEvent = EventsDataList[eventId];
				RemoveEvent(socialEvent);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Undoes AddEvent for a stored event. Campaign categories raise OnCampaignEventRemoved
		/// with their campaign data while it is still in the dictionary, a daily login event resets
		/// the profile to an empty DailyLoginData, and both dictionaries then drop the id whatever
		/// the category.
		/// </summary>
		private void RemoveEvent(lannelia.SocialEvent ev)
		{
			if (EventsDataList.ContainsKey(ev.EventID))
			{
				string template = ev.InternalJson.SafeGetString("_template", string.Empty);

				if (template != string.Empty)
				{
					var json = JObject.Parse(template);
					var category = json["category"].ToString();

					// AddEvent never creates campaign data for this category, so this raise
					// happens only if an entry was added under the id by other means.
					if (category == "sem_lego_campaign_event")
					{
						if (EventsCampaignDataList.ContainsKey(ev.EventID))
						{
							OnCampaignEventRemoved?.Invoke(this, EventsCampaignDataList[ev.EventID]);
						}
					}

					if (category == "sem_lego_shared_event")
					{
						if (EventsCampaignDataList.ContainsKey(ev.EventID))
						{
							OnCampaignEventRemoved?.Invoke(this, EventsCampaignDataList[ev.EventID]);
						}
					}

                    if (category == "sem_lego_per_node_event")
                    {
                        if (EventsCampaignDataList.ContainsKey(ev.EventID))
                        {
                            OnCampaignEventRemoved?.Invoke(this, EventsCampaignDataList[ev.EventID]);
                        }
                    }

                    if (category == "sem_lego_energy_event")
                    {
                        if (EventsCampaignDataList.ContainsKey(ev.EventID))
                        {
                            OnCampaignEventRemoved?.Invoke(this, EventsCampaignDataList[ev.EventID]);
                        }
                    }

                    if (category == "sem_lego_daily_login_event")
                    {
                        // The profile gets a new empty DailyLoginData rather than null, so later
                        // reads of its fields do not need a null check.
                        PlayerProfile.Instance.DailyLoginData = new DailyLoginData();
                    }
                }

				// Removal runs after the listeners, so a handler reading EventsCampaignDataList
				// during OnCampaignEventRemoved still finds the entry; Remove on a missing key
				// simply returns false.
				EventsCampaignDataList.Remove(ev.EventID);
				EventsDataList.Remove(ev.EventID);
			}
		}
		
		/// <summary>
		/// Node caps are pulled only until one CRM response converts into a non-null object; after
		/// that mHasCrmOverwrite stays true and later refreshes are ignored.
		/// </summary>
		public void CrmConfigRefreshed(object sender, EventArgs args)
		{
			if (!mHasCrmOverwrite)
			{
				SetCRMNodeCaps();
			}
		}

		/// <summary>
		/// Reads the game CRM config and copies each positive CampaignRefreshCaps entry into
		/// DefaultNodeCaps. Being async void it cannot be awaited, so the caps change at some point
		/// after CrmConfigRefreshed has returned. Example: caps {A: 0, B: 5} change only B to 5,
		/// and A keeps its spreadsheet value.
		/// </summary>
		private async void SetCRMNodeCaps()
		{
			var req = OizysManager.GetSystem<lannelia.CRMSystem>();
			var resp = await req.GetCrmConfigAsync("game");
			if (resp.success)
			{
				JObject jsonCrm = JObject.Parse(resp.responseString);
				try
				{
					var data = ((jsonCrm)).ToObject<Game.Components.Store.GameCRMData>();
					if (data != null)
					{
						// Set before the loop, so even a response with no positive caps stops
						// further refreshes.
						mHasCrmOverwrite = true;

						foreach (KeyValuePair<string, int> capItem in data.CampaignRefreshCaps)
						{
							var capAmount = capItem.Value;

							// Zero and negative amounts are skipped, so the CRM config can only
							// override a cap with a positive number.
							if (capAmount > 0)
								DefaultNodeCaps[capItem.Key] = capAmount;
						}
					}
				}
				catch (Exception e)
				{
					LogUtils.Error($"[Error] GetCrmConfig -> {e.Message}.");
				}
			}
		}

		/// <summary>
		/// Chooses the player's next daily streak group from the DailyStreaks array of the game CRM
		/// config and writes it to the profile with CurrLoginStreak reset to 1. Without a CRM
		/// system a new empty response object is used and the success check decides. A failed
		/// response, a missing array or the lack of any usable group ends in LoadDefaultStreak.
		/// </summary>
		public async void SetDailyStreak()
		{
			var req = OizysManager.GetSystem<lannelia.CRMSystem>();
			var resp = req != null ? await req.GetCrmConfigAsync("game") : new lannelia.CRMSystem.CrmConfigResponse();

			if (resp.success)
			{
				var respString = resp.responseString;
                JObject jsonCrm = JObject.Parse(respString);
                JToken dailyStreaksToken = null;
                jsonCrm.TryGetValue("DailyStreaks", out dailyStreaksToken);

                if (dailyStreaksToken != null)
				{
					// The token is converted to a JArray so the index and Where searches below can
					// run over its elements.
					var dailyStreaks = dailyStreaksToken.ToObject<Newtonsoft.Json.Linq.JArray>();
                    int streakGroup = PlayerProfile.Instance.DailyStreakData.CurrStreakGroup;
                    int playerLevel = PlayerProfile.Instance.PlayerLevel;
                    // The next group is the array entry whose streakId is one above the profile's
                    // CurrStreakGroup, with a missing streakId read as 0. Example: CurrStreakGroup
                    // 2 looks for streakId 3, and FindIndex returns -1 when there is none.
                    int nextStreakGroupIndex = dailyStreaks.FindIndex(x => x.SafeGetInt("streakId", 0) == streakGroup + 1);

                    if (nextStreakGroupIndex > -1)
                    {
                        var nextStreakGroup = dailyStreaks[nextStreakGroupIndex].ToObject<Newtonsoft.Json.Linq.JObject>();
                        var minLevel = nextStreakGroup.SafeGetInt("minLevel", 0);
                        var maxLevel = nextStreakGroup.SafeGetInt("maxLevel", 0);

                        // Both bounds are inclusive; a group missing minLevel or maxLevel reads
                        // them as 0, so such a group only matches level 0.
                        if (playerLevel >= minLevel && playerLevel <= maxLevel)
                        {
                            // The parsed group replaces the profile's streak object outright, and
                            // the login streak restarts at 1 on the new object.
                            DailyStreakData streak = DailyStreakData.ParseDailyStreak(nextStreakGroup);

                            PlayerProfile.Instance.DailyStreakData = streak;
                            PlayerProfile.Instance.DailyStreakData.CurrLoginStreak = 1;
                        }
                        else
                        {
                            //find repeatable streak groups within level range
                            var groupsInLevelRange = dailyStreaks.Where(x => playerLevel >= x.SafeGetInt("minLevel", 0) && playerLevel <= x.SafeGetInt("maxLevel", 0));

                            var orderedGroups = groupsInLevelRange.OrderBy(x => x.SafeGetInt("streakId", 0)).ToList();

                            var nextGroup = orderedGroups.Find(x => x.SafeGetBool("repeatable", false)); //find first streak group they can repeat
                            // No repeatable group in range leaves the choice to the spreadsheet
                            // default.
                            if (nextGroup == null)
                            {
                                LoadDefaultStreak();
                                return;
                            }

                            DailyStreakData streak = DailyStreakData.ParseDailyStreak(nextGroup.ToObject<Newtonsoft.Json.Linq.JObject>());

                            PlayerProfile.Instance.DailyStreakData = streak;
                            PlayerProfile.Instance.DailyStreakData.CurrLoginStreak = 1;
                        }
                    }
                    else
                    {
                        //find repeatable streak groups within level range
                        var groupsInLevelRange = dailyStreaks.Where(x => playerLevel >= x.SafeGetInt("minLevel", 0) && playerLevel <= x.SafeGetInt("maxLevel", 0));

                        var orderedGroups = groupsInLevelRange.OrderBy(x => x.SafeGetInt("streakId", 0)).ToList();

                        var nextGroup = orderedGroups.Find(x => x.SafeGetBool("repeatable", false)); //find first streak group they can repeat
                        if (nextGroup == null)
                        {
                            LoadDefaultStreak();
                            return;
                        }

                        DailyStreakData streak = DailyStreakData.ParseDailyStreak(nextGroup.ToObject<Newtonsoft.Json.Linq.JObject>());

                        PlayerProfile.Instance.DailyStreakData = streak;
                        PlayerProfile.Instance.DailyStreakData.CurrLoginStreak = 1;
                    }
                }
                else
				{
					// The config has no DailyStreaks key.
					LoadDefaultStreak();
				}
            }
            else
			{
				// The CRM response was unsuccessful, which includes the case with no CRM system.
				LoadDefaultStreak();
            }
		}

		/// <summary>
		/// Set in OnCreate and passed back in OnDestroy.
		/// </summary>
		private lannelia.SocialEventsObserver obs = null;

        /// <summary>
        /// Backing stores for the read-only properties below; the MetaDatabase setter's loaders
        /// fill them from the meta workbook and callers only see them through IReadOnly views.
        /// </summary>
        private Dictionary<long, long> mExperienceTable = new Dictionary<long, long>();
        private Dictionary<long, long> mMinifigShardTable = new Dictionary<long, long>();
        private Dictionary<long, long> mSetShardTable = new Dictionary<long, long>();
        private Dictionary<long, long> mLevelUpCostTable = new Dictionary<long, long>();
        private Dictionary<long, long> mMinifigRankUpCostTable = new Dictionary<long, long>();
        private Dictionary<long, long> mSetRankUpCostTable = new Dictionary<long, long>();
        private Dictionary<long, long> mHealthBarTable = new Dictionary<long, long>();
        private List<string> mDefaultMinifigs = new List<string>();
        private List<string> mDefaultLegoSets = new List<string>();
        private List<string> mTips = new List<string>();
        private Dictionary<string, long> mDefaultInventory = new Dictionary<string, long>();
        /// <summary>
        /// Keyed by timer name; each list is sorted ascending by LoadRegularTimerRefreshTimesTable.
        /// </summary>
        private Dictionary<string, List<TimeSpan>> mRegularRefreshTimes = new Dictionary<string, List<TimeSpan>>();
        private Dictionary<string, List<TimeSpan>> mStoreTimerRefreshTimes = new Dictionary<string, List<TimeSpan>>();
        /// <summary>
        /// Timer id to the IntervalLength value exactly as read from the sheet.
        /// </summary>
        private Dictionary<string, int> mIntervalRefreshTimes = new Dictionary<string, int>();
        private List<string> mPlayerNamePrefixes = new List<string>();
        private List<string> mPlayerNameRoot = new List<string>();
        private List<string> mPlayerNameSuffixes = new List<string>();
        /// <summary>
        /// Store id to category, filled alongside mItemDefs; TryGetCategoryType and the image
        /// lookups depend on it.
        /// </summary>
        private Dictionary<string, InventoryItemType> mItemCategories = new Dictionary<string, InventoryItemType>();
        private Dictionary<string, GearStats> mMinifigGearStats = new Dictionary<string, GearStats>();
        /// <summary>
        /// Reward table name to its weighted rows, one entry per non-empty table named in the
        /// NodeRewardTables sheet.
        /// </summary>
        private Dictionary<string, List<NodeRewardTableItem>> mNodeRewardTables = new Dictionary<string, List<NodeRewardTableItem>>();
        private LevelInfo mLevelInfo = new LevelInfo();

		/// <summary>
		/// Raised from OnDatabaseTableChanged after all minifigs or all sets have been rebuilt,
		/// passing the new definitions keyed by store id.
		/// </summary>
		public event EventHandler<IReadOnlyDictionary<string, GameItem>> OnMinifigDataChanged;
		public event EventHandler<IReadOnlyDictionary<string, GameItem>> OnSetDataChanged;

        /// <summary>
        /// Row shape for each node reward table loaded with SmartTableLoader.
        /// </summary>
        public class NodeRewardTableItem
        {
            public string Item { get; set; } = "";
            public int Weight { get; set; } = 0;
            public int Quantity { get; set; } = 0;
        }

        /// <summary>
        /// The two-column tables map rank or level keys to values, filled row by row from the first
        /// two columns of the matching sheet; a later row with the same key overwrites an earlier
        /// one.
        /// </summary>
        public IReadOnlyDictionary<long, long> ExperienceTable
        {
            get { return mExperienceTable; }
        }

        public IReadOnlyDictionary<long, long> MinifigShardTable
        {
            get { return mMinifigShardTable; }
        }

        public IReadOnlyDictionary<long, long> SetShardTable
        {
            get { return mSetShardTable; }
        }

        public IReadOnlyDictionary<long, long> LevelUpCostTable
        {
            get { return mLevelUpCostTable; }
        }

        public IReadOnlyDictionary<long, long> MinifigRankUpCostTable
        {
            get { return mMinifigRankUpCostTable; }
        }

        public IReadOnlyDictionary<long, long> SetRankUpCostTable
        {
            get { return mSetRankUpCostTable; }
        }

        public IReadOnlyDictionary<long, long> HealthBarTable
        {
            get { return mHealthBarTable; }
        }

        public IReadOnlyDictionary<string, long> DefaultInventory
        {
            get { return mDefaultInventory; }
        }

        /// <summary>
        /// Store ids in sheet order, taken from the first column only.
        /// </summary>
        public IReadOnlyCollection<string> DefaultMinifigs
        {
            get { return mDefaultMinifigs; }
        }

        public IReadOnlyCollection<string> DefaultLegoSets
        {
            get { return mDefaultLegoSets; }
        }

        public IReadOnlyCollection<string> Tips
        {
            get { return mTips; }
        }

        public IReadOnlyDictionary<string, List<TimeSpan>> RegularRefreshTimes
        {
            get { return mRegularRefreshTimes; }
        }

        public IReadOnlyDictionary<string, List<TimeSpan>> StoreTimerRefreshTimes
        {
            get { return mStoreTimerRefreshTimes; }
        }

        public IReadOnlyDictionary<string, int> IntervalRefreshTimes
        {
            get { return mIntervalRefreshTimes; }
        }

        public IReadOnlyCollection<string> PlayerNamePrefixes
        {
            get { return mPlayerNamePrefixes; }
        }

        public IReadOnlyCollection<string> PlayerNameRoot
        {
            get { return mPlayerNameRoot; }
        }

        public IReadOnlyCollection<string> PlayerNameSuffixes
        {
            get { return mPlayerNameSuffixes; }
        }

        public IReadOnlyDictionary<string, InventoryItemType> ItemCategories
        {
            get { return mItemCategories; }
        }

        public IReadOnlyDictionary<string, GearStats> MinifigGearStats
        {
            get { return mMinifigGearStats; }
        }

        public IReadOnlyDictionary<string, List<NodeRewardTableItem>> NodeRewardTables
        {
            get { return mNodeRewardTables; }
        }

        public LevelInfo LevelInfo
        {
            get { return mLevelInfo; }
        }

        /// <summary>
        /// Item definitions grouped by category, then by store id. The MetaDatabase setter creates
        /// the outer dictionary; a category's inner dictionary exists only after
        /// OnDatabaseTableChanged found its sheet, except Gacha, IAP and Pack, which are always
        /// created. Indexing a category that was never created throws KeyNotFoundException, and the
        /// ?. in the lookups only covers a null entry.
        /// </summary>
        private Dictionary<InventoryItemType, Dictionary<string, GameItem>> mItemDefs { get; set; }

        public IReadOnlyDictionary<string, GachaBox> GachaBoxes
        {
            get { return mGachaBoxes; }
        }

        public IReadOnlyDictionary<string, List<GachaTableEntry>> LootTables
        {
            get { return mLootTables; }
        }

        /// <summary>
        /// Property initialiser values remain until the EnergyTick and EnergyRefreshAmount sheets
        /// supply their own.
        /// </summary>
        public int CampaignEnergyTick { get; private set; } = 60;

        public int BinEnergyTick { get; private set; } = 60;

        public int EnergyRefreshAmount { get; private set; } = 123;

		public IReadOnlyList<CountryCodeInfo> Countries
		{
			get { return mCountries; }
		}

        public IReadOnlyList<string> LoadingTips
        {
            get { return mLoadingTips; }
        }

        /// <summary>
        /// These two dictionaries are replaced, not cleared, on every OnDatabaseTableChanged, so
        /// references taken earlier keep pointing at the old tables.
        /// </summary>
        private Dictionary<string, GachaBox> mGachaBoxes { get; set; } = new Dictionary<string, GachaBox>();
        
        private Dictionary<string, List<GachaTableEntry>> mLootTables { get; set; } = new Dictionary<string, List<GachaTableEntry>>();

        private List<CountryCodeInfo> mCountries { get; set; } = new List<CountryCodeInfo>();
        
        private List<string> mLoadingTips { get; set; } = new List<string>();

        /// <summary>
        /// Tier or daily count to cost, read from the EnergyRefresh, PvpRefresh and PvpSkipCooldown
        /// sheets; rows update keys in place and the dictionaries are never cleared.
        /// </summary>
        private Dictionary<int, int> mEnergyRefreshCosts { get; } = new Dictionary<int, int>();

        public IReadOnlyDictionary<int, int> EnergyRefreshCosts => mEnergyRefreshCosts;
        
        private Dictionary<int, int> mPvpRefreshCosts { get; } = new Dictionary<int, int>();
        
        public IReadOnlyDictionary<int, int> PvpRefreshCosts => mPvpRefreshCosts;
        
        private Dictionary<int, int> mPvpSkipCooldownCosts { get; } = new Dictionary<int, int>();

        public IReadOnlyDictionary<int, int> PvpSkipCooldownCosts => mPvpSkipCooldownCosts;

        /// <summary>
        /// Cost table name to its ranks, each rank holding the full item-to-amount cost for that
        /// rank; built by LoadAbilityCostTables and read when minifig abilities are loaded.
        /// </summary>
        public Dictionary<string, List<AbilityCostTierRank>> AbilityCostTables { get; private set; } = new Dictionary<string, List<AbilityCostTierRank>>();

        /// <summary>
        /// Minifig store id to its attribute calculator, cleared and rebuilt whenever the Minifigs
        /// sheet is processed.
        /// </summary>
        private Dictionary<string, MinifigAttributesCalculator> mAttributeCalculators = new Dictionary<string, MinifigAttributesCalculator>();
        /// <summary>
        /// Attribute to weight from the AttributePowerWeights sheet; MinifigPowerWeights is a
        /// read-only view over this same dictionary.
        /// </summary>
        public Dictionary<MinifigAttributeId, float> mAttributePowerWeights = new Dictionary<MinifigAttributeId, float>();
        /// <summary>
        /// Union of every minifig's visible tags; it is never cleared, so it only grows across
        /// reloads.
        /// </summary>
        private HashSet<string> mAllMinifigTags = new HashSet<string>();

		public IReadOnlyDictionary<MinifigAttributeId, float> MinifigPowerWeights
		{
			get {return mAttributePowerWeights;}
		}

		public IReadOnlyCollection<string> AllMinifigTags
		{
			get {return mAllMinifigTags;}
		}
		
		/// <summary>
		/// Setting a non-empty path loads that workbook and assigns MetaDatabase, which runs every
		/// loader; an empty or null path only records the string and keeps the current database.
		/// </summary>
		[Ixtarex.Util.FileName("Excel Sheet", "*.xls;*.xlsx;*.xlsm")]
		public string MetaDatabasePath
		{
			get { return mMetaDatabasePath; }
			set
			{
				mMetaDatabasePath = value;

				if(!string.IsNullOrEmpty(mMetaDatabasePath))
				{
					// The path is stored before loading, so the getter reports the new path even
					// if the workbook then fails to load.
					MetaDatabase = Database.GetDatabase(value);
				}
			}
		}

        [PassCheckSum]
        [TemplateIgnore(true)]
        private Database MetaDatabase
		{
			get { return mMetaDatabase; }
			set
			{
				if(mMetaDatabase != value)
				{
					if(Created)
					{
						if(mMetaDatabase != null)
							mMetaDatabase.TablesLoaded -= OnDatabaseTableChanged;
						if(value != null)
							value.TablesLoaded += OnDatabaseTableChanged;
					}

                    // Must exist before OnDatabaseTableChanged indexes into it.
                    if (mItemDefs == null)
                    {
                        mItemDefs = new Dictionary<InventoryItemType, Dictionary<string, GameItem>>();
                    }

					mMetaDatabase = value;

                    // Order matters: LoadAbilityCostTables must finish before
                    // OnDatabaseTableChanged, because minifig abilities look up their RankCosts
                    // from it, and the default inventory, minifig and set lists load last.
                    LoadExperienceTable();
                    LoadMinifigShardTable();
                    LoadSetShardTable();
                    LoadLevelUpCostTable();
                    LoadMinifigRankUpCostTable();
                    LoadSetRankUpCostTable();
                    LoadAbilityCostTables();
                    LoadHealthBarTable();
                    LoadTipsTable();
                    LoadRegularTimerRefreshTimesTable();
                    LoadIntervalTimerRefreshIntervalsTable();
                    LoadPlayerNameTables();
					LoadCountryCodes();
					LoadLoadingScreenHints();
					
					LoadNodeRewardTables();

					// Runs the item pass now; later TablesLoaded notifications rerun only this
					// method, not the loaders above or below.
					OnDatabaseTableChanged(this, EventArgs.Empty);

                    LoadDefaultInventory();
                    LoadDefaultMinifigs();
                    LoadDefaultLegoSets();
                }
            }
		}

        #region Table Loaders

        /// <summary>
        /// Each two-column loader unboxes columns 0 and 1 as long, so a cell of another type throws
        /// InvalidCastException; a missing sheet leaves the table as it was.
        /// </summary>
        private void LoadExperienceTable()
        {
            if (MetaDatabase.Tables.TryGetValue("ExperienceTable", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var key = (long)rowArray[0];
                    var value = (long)rowArray[1];
                    mExperienceTable[key] = value;
                }
            }
        }

        private void LoadMinifigShardTable()
        {
            if (MetaDatabase.Tables.TryGetValue("MinifigShardTable", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var key = (long)rowArray[0];
                    var value = (long)rowArray[1];
                    mMinifigShardTable[key] = value;
                }
            }
        }

        private void LoadHealthBarTable()
        {
            if (MetaDatabase.Tables.TryGetValue("HealthBarTable", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var key = (long)rowArray[0];
                    var value = (long)rowArray[1];
                    mHealthBarTable[key] = value;
                }
            }
        }

        private void LoadSetShardTable()
        {
            if (MetaDatabase.Tables.TryGetValue("SetShardTable", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var key = (long)rowArray[0];
                    var value = (long)rowArray[1];
                    mSetShardTable[key] = value;
                }
            }
        }

        private void LoadLevelUpCostTable()
        {
            if (MetaDatabase.Tables.TryGetValue("LevelUpCostTable", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var key = (long)rowArray[0];
                    var value = (long)rowArray[1];
                    mLevelUpCostTable[key] = value;
                }
            }
        }

        private void LoadMinifigRankUpCostTable()
        {
            if (MetaDatabase.Tables.TryGetValue("MinifigRankUpCostTable", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var key = (long)rowArray[0];
                    var value = (long)rowArray[1];
                    mMinifigRankUpCostTable[key] = value;
                }
            }
        }

        private void LoadSetRankUpCostTable()
        {
            if (MetaDatabase.Tables.TryGetValue("SetRankUpCostTable", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var key = (long)rowArray[0];
                    var value = (long)rowArray[1];
                    mSetRankUpCostTable[key] = value;
                }
            }
        }

        private class AbilityCostTable
        {
            public int Rank { get; set; } = 0;
            public string Item { get; set; } = "";
            public long Amount { get; set; } = 0;
        }

        /// <summary>
        /// Groups the rows of each cost table listed in AbilityCostTiers into per-rank costs. Rows
        /// must be ordered by rank: a rank change closes the running group, so rows (1, A, 10), (1,
        /// B, 5), (2, A, 20) give rank 1 {A: 10, B: 5} and rank 2 {A: 20}. A listed table name that
        /// is missing or empty is skipped.
        /// </summary>
        private void LoadAbilityCostTables()
        {
            if (MetaDatabase.Tables.TryGetValue("AbilityCostTiers", out var table))
            {
                AbilityCostTables.Clear();
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var costTable = (string)rowArray[0];
                    if (MetaDatabase.Tables.TryGetValue(costTable, out var itemTable))
                    {
                        var items = SmartTableLoader.LoadTableAsList<AbilityCostTable>(itemTable);
                        // An empty table is skipped before items[0] is read.
                        if (items.Count == 0) continue;
                        var lastRank = items[0].Rank;
                        var runningRankCost = new Dictionary<string, long>();
                        var newTierRanks = new List<AbilityCostTierRank>();
                        foreach (var item in items)
                        {
                            // Only an increase closes a group; a lower rank after a higher one is
                            // merged into the current group under the higher rank.
                            if (item.Rank > lastRank)
                            {
                                newTierRanks.Add(new AbilityCostTierRank
                                {
                                    Rank = lastRank,
                                    Cost = new Dictionary<string, long>(runningRankCost)
                                });
                                lastRank = item.Rank;
                                // The snapshot above copied the running costs, so clearing them
                                // here does not alter the rank just stored.
                                runningRankCost.Clear();
                            }
                            // Add throws if the same item appears twice within one rank.
                            runningRankCost.Add(item.Item, item.Amount);
                        }
                        // The last group has no following rank to close it, so it is flushed here.
                        newTierRanks.Add(new AbilityCostTierRank { Rank = lastRank, Cost = new Dictionary<string, long>(runningRankCost) });
                        // Add throws if AbilityCostTiers names the same table twice.
                        AbilityCostTables.Add(costTable, newTierRanks);
                    }
                }
            }
        }

        /// <summary>
        /// Item id to starting amount; a repeated id keeps the value of its last row.
        /// </summary>
        private void LoadDefaultInventory()
        {
            if (MetaDatabase.Tables.TryGetValue("DefaultInventory", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var key = (string)rowArray[0];
                    var value = (long)rowArray[1];
                    mDefaultInventory[key] = value;
                }
            }
        }

        private void LoadDefaultMinifigs()
        {
            if (MetaDatabase.Tables.TryGetValue("DefaultMinifigs", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var key = (string)rowArray[0];
                    // Only the first column is read, and rows are appended in sheet order.
                    mDefaultMinifigs.Add((string)rowArray[0]);
                }
            }
        }

        private void LoadDefaultLegoSets()
        {
            if (MetaDatabase.Tables.TryGetValue("DefaultLegoSets", out var table))
            {
                foreach (var row in table.Rows)
                {
                    //NOTE: Not currently using the set's name here
                    var rowArray = (object[])row;
                    var key = (string)rowArray[0];
                    mDefaultLegoSets.Add((string)rowArray[0]);
                }
            }
        }

        /// <summary>
        /// Builds a streak from the DefaultDailyStreak sheet covering levels 1 to 10000 and not
        /// repeatable, carrying over the profile's current group (0 if none) and login streak (1 if
        /// none). Each row gives day, item, amount and a key-item flag, and the day keys the
        /// StreakWeek entry, so a repeated day throws on Add. A missing sheet leaves the profile's
        /// streak untouched.
        /// </summary>
        private void LoadDefaultStreak()
        {

            if (MetaDatabase.Tables.TryGetValue("DefaultDailyStreak", out var table))
            {
                var streak = new DailyStreakData();
                streak.MinLevel = 1;
                streak.MaxLevel = 10000;
                streak.CurrStreakGroup = PlayerProfile.Instance.DailyStreakData?.CurrStreakGroup ?? 0;
                streak.CurrLoginStreak = PlayerProfile.Instance.DailyStreakData?.CurrLoginStreak ?? 1;
                streak.IsRepeatable = false;

                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var day = (long)rowArray[0];
                    var item = (string)rowArray[1];
                    var amount = (long)rowArray[2];
                    var isKeyItem = (bool)rowArray[3]; 
                    // The amount is narrowed from long to int here.
                    var item2 = new DailyLoginItem(item, (int)amount, false);
                    streak.StreakWeek.Add((int)day, item2);
                }

                PlayerProfile.Instance.DailyStreakData = streak;
            }
        }

        /// <summary>
        /// Column 0 of TipsTable; LoadLoadingScreenHints reads the same sheet by its TipLoc column
        /// into a separate list.
        /// </summary>
        private void LoadTipsTable()
        {
            if (MetaDatabase.Tables.TryGetValue("TipsTable", out var table))
            {
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    mTips.Add((string)rowArray[0]);
                }
            }
        }

        /// <summary>
        /// Column names come from the public static fields of TimerKeys and StoreType: each field
        /// value's string picks a column whose non-null cells parse as TimeSpan and are sorted.
        /// Example: cells 18:00 and 06:00 give [06:00, 18:00]. Fields with no matching column or an
        /// empty column get no entry, and two fields with the same value throw on Add.
        /// </summary>
        private void LoadRegularTimerRefreshTimesTable()
        {
            if (MetaDatabase.Tables.TryGetValue("RegularTimerRefreshTimes", out var table))
            {
                mRegularRefreshTimes.Clear();
                var keysType = typeof(TimerKeys);
                var fields = keysType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                foreach (var field in fields)
                {
                    var val = field.GetValue(null);
                    if (val != null)
                    {
                        var times = table.GetColumnForField(val.ToString());
                        if (times != null && times.Length > 0)
                        {
                            List<TimeSpan> timespans = new List<TimeSpan>();
                            foreach (var dateTime in times)
                            {
                                if (dateTime != null)
                                {
                                    // TimeSpan.Parse throws FormatException on a cell that is not
                                    // a time of day or interval.
                                    timespans.Add(TimeSpan.Parse((string)dateTime));
                                }
                            }
                            timespans.Sort();
                            mRegularRefreshTimes.Add(val.ToString(), timespans);
                        }
                    }
                }
            }

            // Reuses the out variable for the second sheet, which is loaded even when the first
            // sheet is missing.
            if (MetaDatabase.Tables.TryGetValue("StoreTimerRefreshTimes", out table))
            {
                mStoreTimerRefreshTimes.Clear();
                var keysType = typeof(StoreType);
                var fields = keysType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                foreach (var field in fields)
                {
                    var val = field.GetValue(null);
                    if (val != null)
                    {
                        var times = table.GetColumnForField(val.ToString());
                        if (times != null && times.Length > 0)
                        {
                            List<TimeSpan> timespans = new List<TimeSpan>();
                            foreach (var dateTime in times)
                            {
                                if (dateTime != null)
                                {
                                    timespans.Add(TimeSpan.Parse((string)dateTime));
                                }
                            }
                            timespans.Sort();
                            mStoreTimerRefreshTimes.Add(val.ToString(), timespans);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Columns are found by header name rather than position, unlike the two-column loaders
        /// above; a repeated TimerId keeps its last row.
        /// </summary>
        private void LoadIntervalTimerRefreshIntervalsTable()
        {
            if (MetaDatabase.Tables.TryGetValue("IntervalTimerRefreshIntervals", out var table))
            {
                foreach (object[] itemArray in table.Rows)
                {
                    var id = Convert.ToString(itemArray[table.GetFieldIndex("TimerId")]);
                    var interval = Convert.ToInt32(itemArray[table.GetFieldIndex("IntervalLength")]);
                    mIntervalRefreshTimes[id] = interval;
                }
            }
        }

        /// <summary>
        /// Three independent single-column lists for building player names; any of the sheets may
        /// be missing.
        /// </summary>
        private void LoadPlayerNameTables()
        {
            if (MetaDatabase.Tables.TryGetValue("PlayerNamePrefixTable", out var prefixTable))
            {
                foreach (var row in prefixTable.Rows)
                    mPlayerNamePrefixes.Add((string)((object[])row)[0]);
            }

            if (MetaDatabase.Tables.TryGetValue("PlayerNameRootTable", out var rootTable))
            {
                foreach (var row in rootTable.Rows)
                    mPlayerNameRoot.Add((string)((object[])row)[0]);
            }

            if (MetaDatabase.Tables.TryGetValue("PlayerNameSuffixesTable", out var suffixTable))
            {
                foreach (var row in suffixTable.Rows)
                    mPlayerNameSuffixes.Add((string)((object[])row)[0]);
            }
        }

        /// <summary>
        /// Both currency methods index the Currency category directly, so they need the Currencies
        /// sheet to have been loaded. AddEventCurrencyItem throws on a store id already present,
        /// and IsEventCurrencyItemAdded is the check for that.
        /// </summary>
        public bool IsEventCurrencyItemAdded(string currencyId)
        {
            return mItemDefs[InventoryItemType.Currency].ContainsKey(currencyId);
        }

        public void AddEventCurrencyItem(CurrencyItem eventItem)
        {
            mItemDefs[InventoryItemType.Currency].Add(eventItem.StoreId, eventItem);
            mItemCategories[eventItem.StoreId] = InventoryItemType.Currency;
        }

		public class CountryCodeInfo
		{
			public string Country = string.Empty;
			public string Code = string.Empty;
			public string FlagPath = string.Empty;
		}

		/// <summary>
		/// One CountryCodeInfo per row in sheet order; Convert.ToString turns a null cell into an
		/// empty string.
		/// </summary>
		private void LoadCountryCodes()
		{
			if (MetaDatabase.Tables.TryGetValue("CountryCodes", out var table))
			{
				foreach (object[] itemArray in table.Rows)
				{
					var code = Convert.ToString(itemArray[table.GetFieldIndex("Code")]);
					var country = Convert.ToString(itemArray[table.GetFieldIndex("Country")]);
					var flag = Convert.ToString(itemArray[table.GetFieldIndex("FlagPath")]);

					mCountries.Add(new CountryCodeInfo(){Code = code, Country = country, FlagPath = flag});
				}
			}
		}

		private void LoadLoadingScreenHints()
		{
			if (MetaDatabase.Tables.TryGetValue("TipsTable", out var table))
			{
				foreach (object[] itemArray in table.Rows)
				{
					var tip = Convert.ToString(itemArray[table.GetFieldIndex("TipLoc")]);

					mLoadingTips.Add(tip);
				}
			}
		}

        /// <summary>
        /// Each NodeRewardTables row names another sheet, whose rows become that reward list; names
        /// that are missing or empty are skipped, and a name listed twice throws on Add.
        /// </summary>
        private void LoadNodeRewardTables()
        {
            if (MetaDatabase.Tables.TryGetValue("NodeRewardTables", out var table))
            {
                mNodeRewardTables.Clear();
                foreach (var row in table.Rows)
                {
                    var rowArray = (object[])row;
                    var rewardTable = (string)rowArray[0];
                    if (MetaDatabase.Tables.TryGetValue(rewardTable, out var itemTable))
                    {
                        var items = SmartTableLoader.LoadTableAsList<NodeRewardTableItem>(itemTable);
                        if (items.Count == 0) continue;
                        mNodeRewardTables.Add(rewardTable, items);
                    }
                }
            }
        }

        /// <summary>
        /// A minifig whose calculator constructor throws InvalidOperationException simply gets no
        /// calculator, so GetMinifigAttributesCalculator falls back for it.
        /// </summary>
        private void AddAttributeCalculator(string minifigStoreId, Database minifigDb)
        {
            try
            {
                mAttributeCalculators.Add(minifigStoreId, new MinifigAttributesCalculator(minifigDb));
            }
            catch (InvalidOperationException)
            {
                return;

            }
        }
        #endregion

        /// <summary>
        /// Rebuilds item definitions and categories from the meta workbook, once from the
        /// MetaDatabase setter and again on each TablesLoaded. Each category's inner dictionary is
        /// replaced before refilling, while mItemCategories, EnergyTable, the cost tables and the
        /// timer and cap dictionaries are updated key by key and keep keys that no longer appear.
        /// </summary>
        private void OnDatabaseTableChanged(object sender, EventArgs e)
        {
            //NOTE: Stat power weights are loaded from the MetaDatabase
            if (MetaDatabase.Tables.TryGetValue("AttributePowerWeights", out var statPowerWeightTable))
            {
                var statPowerWeights = SmartTableLoader.LoadTableAsList<AttributePowerWeight>(statPowerWeightTable);
                mAttributePowerWeights.Clear();
                foreach (var statPowerWeight in statPowerWeights)
                {
                    mAttributePowerWeights.Add(statPowerWeight.Stat, statPowerWeight.Mod);
                }
            }

            //NOTE: Minifigs
            if (MetaDatabase.Tables.TryGetValue("Minifigs", out var dbTable))
            {
                // Minifigs get two definitions under the same store id: the minifig itself and a
                // lighter shard entry built from its shard image and text.
                mItemDefs[InventoryItemType.Minifig] = new Dictionary<string, GameItem>();
                mItemDefs[InventoryItemType.MinifigShard] = new Dictionary<string, GameItem>();
                mAttributeCalculators.Clear();
                SmartTableLoader.LoadTableAsList<MinifigItem>(dbTable).ForEach(minifig =>
                {
                    // The category recorded for a minifig's store id is the shard, so
                    // TryGetCategoryType and the image lookups treat a minifig id as its shard.
                    mItemCategories[minifig.StoreId] = InventoryItemType.MinifigShard;
                    mItemDefs[InventoryItemType.Minifig].Add(minifig.StoreId, minifig);
					var minifigShard = new GameItem
					{
						StoreId = minifig.StoreId,
						StoreImage = minifig.ShardImage,
						LocSingular = minifig.LocSingular,
                        LocDescription = minifig.LocDescription,
						InternalTrackingID = minifig.InternalTrackingID,
					};
                    mItemDefs[InventoryItemType.MinifigShard].Add(minifig.StoreId, minifigShard);

                    // Each minifig may have its own workbook named by store id; without one it
                    // keeps only the meta row's data and has no attribute calculator.
                    string minifigDatabasePath = "Design/Minifigs/" + minifig.StoreId + ".xlsx";
					Database minifigDatabase = null;
					if (GlfStream.Exists(minifigDatabasePath))
					{
						minifigDatabase = Database.GetDatabase(minifigDatabasePath);
					}
                    if (minifigDatabase != null)
                    {
                        AddAttributeCalculator(minifig.StoreId, minifigDatabase);
                        // Blank tags are dropped; if the sheet yields null, Tags stays null,
                        // whereas HiddenTags falls back to an empty array.
                        minifig.Tags = DatabaseExtensions.LoadTableAsList<TagsTableRow>(minifigDatabase, "Tags")
                                                       ?.Select(r => r.Tag)
                                                       ?.Where(t => !string.IsNullOrWhiteSpace(t))
                                                       ?.ToArray();
                        // The ?. skips the union step for minifigs whose Tags is null.
                        minifig.Tags?.ForEach(t => mAllMinifigTags.Add(t));
                        minifig.HiddenTags = DatabaseExtensions.LoadTableAsList<TagsTableRow>(minifigDatabase, "HiddenTags")
                                                       ?.Select(r => r.Tag)
                                                       ?.Where(t => !string.IsNullOrWhiteSpace(t))
                                                       ?.ToArray() ?? new string[0];

                        // Each ability row names a sheet in the same workbook holding its ranks;
                        // its CostTable must be a key in AbilityCostTables or the indexer throws
                        // KeyNotFoundException.
                        if (minifigDatabase.Tables.TryGetValue("Abilities", out var abilitiesTable))
                        {
                            var abilities = SmartTableLoader.LoadTableAsList<MinifigAbilityItem>(abilitiesTable);
                            foreach (var ability in abilities)
                            {
                                if (minifigDatabase.Tables.TryGetValue(ability.Ability, out var table))
                                {
                                    // An ability without a rank sheet keeps whatever Ranks it had
                                    // and is still added below.
                                    var ranks = SmartTableLoader.LoadTableAsList<AbilityRank>(table);
                                    ability.Ranks = ranks;
                                }

                                ability.RankCosts = AbilityCostTables[ability.CostTable];
                                minifig.Abilities.Add(ability.Ability, ability);
                            }
                        }

                        // Only the first GearInfo row is read; its Json cell is an asset path
                        // parsed by ParseGearJson, and an empty sheet makes First throw.
                        if (minifigDatabase.Tables.TryGetValue("GearInfo", out var gearTable))
                        {
                            var row = ((object[][])gearTable.Rows).First();
                            var fileName = Convert.ToString(row[gearTable.GetFieldIndex("Json")]);
                            minifig.GearTierInfo = ParseGearJson(fileName);
                        }

                        if (minifigDatabase.Tables.TryGetValue("MinifigInfo", out var infoTable))
                        {
                            // Unlike GearInfo, an empty MinifigInfo sheet is tolerated and leaves
                            // the biography unset.
                            var row = (object[])((object[][])infoTable.Rows).FirstOrDefault();
                            if (row != null)
                            {
                                minifig.MinifigBioLoc = Convert.ToString(row[infoTable.GetFieldIndex("Biography")]);
                            }
                        }

                        if (minifigDatabase.Tables.TryGetValue("Trivia", out var triviaTable))
                        {
                            var triviaItems = SmartTableLoader.LoadTableAsList<MinifigTriviaItem>(triviaTable);
                            minifig.Trivia = triviaItems;
                        }
					}
                });

                // Listeners receive the live definitions dictionary, typed as read-only.
                OnMinifigDataChanged?.Invoke(this, mItemDefs[InventoryItemType.Minifig]);
            }

            //NOTE: Sets
            if (MetaDatabase.Tables.TryGetValue("Sets", out dbTable))
            {

                mItemDefs[InventoryItemType.LegoSet] = new Dictionary<string, GameItem>();
                
                SmartTableLoader.LoadTableAsList<SetItem>(dbTable).ForEach(setItem =>
                {
                    // Set store ids are recorded under the SetShard category, so image lookups by
                    // set id take the shard image path.
                    mItemCategories[setItem.StoreId] = InventoryItemType.SetShard;
                    mItemDefs[InventoryItemType.LegoSet].Add(setItem.StoreId, setItem);

                    string setDatabasePath = "Design/Sets/" + setItem.StoreId + ".xlsx";
                    // No existence check is made here, unlike for minifigs; a null database skips
                    // all detail loading for the set.
                    Database setDatabase = Database.GetDatabase(setDatabasePath);
                    if(setDatabase != null)
                    {
                        setItem.Tags = DatabaseExtensions.LoadTableAsList<TagsTableRow>(setDatabase, "Tags")
                                                       ?.Select(r => r.Tag)
                                                       ?.Where(t => !string.IsNullOrWhiteSpace(t))
                                                       ?.ToArray();
                        setItem.HiddenTags = DatabaseExtensions.LoadTableAsList<TagsTableRow>(setDatabase, "HiddenTags")
                                                       ?.Select(r => r.Tag)
                                                       ?.Where(t => !string.IsNullOrWhiteSpace(t))
                                                       ?.ToArray();

                        if (setDatabase.Tables.TryGetValue("Abilities", out var abilitiesTable))
                        {
                            var abilities = SmartTableLoader.LoadTableAsList<AbilityItem>(abilitiesTable);
                            foreach(var ability in abilities)
                            {
                                if (setDatabase.Tables.TryGetValue(ability.Ability, out var table))
                                {
                                    var ranks = SmartTableLoader.LoadTableAsList<AbilityRank>(table);
                                    ability.Ranks = ranks;
                                }
                                setItem.Abilities.Add(ability);
                            }
                        }

                        // The first cell of AbilitiesTemplate is a path, and its last segment with
                        // .tx removed becomes the node name. Example: a/b/node.tx gives node.
                        if (setDatabase.Tables.TryGetValue("AbilitiesTemplate", out var templateTable))
                        {
                            var template = (string)((object[][])templateTable.Rows)[0][0];
                            setItem.SetAbilityTemplate = template;

                            var templateArray = template.Split(new char[] { '/' });
                            var node = templateArray[templateArray.Length - 1].Replace(".tx", "");
                            setItem.SetAbilityNode = node;
                        }

                        if (setDatabase.Tables.TryGetValue("Rewards", out var rewardTable))
                        {
                            var rewards = SmartTableLoader.LoadTableAsList<SetRewardItem>(rewardTable);
                            foreach (var reward in rewards)
                            {
                                var setReward = new SetReward(reward.Item, reward.Amount, reward.Weight, reward.IsKeyItem, false);
                                // Each reward row is registered under its PointsOfInterest value
                                // as the tier key.
                                setItem.CollectionRewards.SetTierReward(reward.PointsOfInterest, setReward);
                            }
                        }

                        if (setDatabase.Tables.TryGetValue("MinifigInfo", out var infoTable))
                        {
                            var row = ((object[][])infoTable.Rows).First();
                            setItem.BioLoc = Convert.ToString(row[infoTable.GetFieldIndex("Biography")]);
                        }

                        if (setDatabase.Tables.TryGetValue("Trivia", out var triviaTable))
                        {
                            var triviaItems = SmartTableLoader.LoadTableAsList<SetTriviaItem>(triviaTable);
                            setItem.Trivia = triviaItems;
                        }
                    }

                });

                OnSetDataChanged?.Invoke(this, mItemDefs[InventoryItemType.LegoSet]);
            }

			// Currency
            if(MetaDatabase.Tables.TryGetValue("Currencies", out dbTable))
            {
                // Currencies added later through AddEventCurrencyItem are lost when this
                // dictionary is replaced on a reload, while their mItemCategories entries remain.
                mItemDefs[InventoryItemType.Currency] = new Dictionary<string, GameItem>();
                var currencies = SmartTableLoader.LoadTableAsList<CurrencyItem>(dbTable);
                currencies.ForEach(currency =>
                {
                    mItemCategories[currency.StoreId] = InventoryItemType.Currency;
                    mItemDefs[InventoryItemType.Currency].Add(currency.StoreId, currency);
                });
            }

            if(MetaDatabase.Tables.TryGetValue("Xp Items", out dbTable))
            {
                mItemDefs[InventoryItemType.MinifigXPItem] = new Dictionary<string, GameItem>();
                SmartTableLoader.LoadTableAsList<MinifigXPItem>(dbTable).ForEach(figXp =>
                {
                    mItemCategories[figXp.StoreId] = InventoryItemType.MinifigXPItem;
                    mItemDefs[InventoryItemType.MinifigXPItem].Add(figXp.StoreId, figXp);
                });
            }

            if (MetaDatabase.Tables.TryGetValue("Ability Items", out dbTable))
            {
                mItemDefs[InventoryItemType.MinifigAbilityItem] = new Dictionary<string, GameItem>();
                SmartTableLoader.LoadTableAsList<MinifigAbilityItem>(dbTable).ForEach(figAbility =>
                {
                    mItemCategories[figAbility.StoreId] = InventoryItemType.MinifigAbilityItem;
                    mItemDefs[InventoryItemType.MinifigAbilityItem].Add(figAbility.StoreId, figAbility);
                });
            }

            if (MetaDatabase.Tables.TryGetValue("GearJson", out dbTable))
            {
                // The first cell of the first GearJson row names the gear stats JSON asset.
                string fileName = ((object[][])dbTable.Rows).First()?.First()?.ToString();
                Common.LogUtils.Assert(!string.IsNullOrEmpty(fileName), "Unable to get @GearJson from Meta.xlsx");
                mMinifigGearStats = ParseGearStatsJson(fileName);
            }

            if (MetaDatabase.Tables.TryGetValue("Gear", out dbTable))
            {
                mItemDefs[InventoryItemType.Gear] = new Dictionary<string, GameItem>();
                SmartTableLoader.LoadTableAsList<GearItem>(dbTable).ForEach(gear =>
                {
                    mItemCategories[gear.StoreId] = InventoryItemType.Gear;
                    mItemDefs[InventoryItemType.Gear].Add(gear.StoreId, gear);
                });
            }

            //NOTE: Gacha Boxes
            var gachaBoxes = MetaDatabase.Tables
                                   .Where(k => k.Key.StartsWith("BlindBagRewards_"))
                                   .ToList()
                                   .Concat(MetaDatabase.Tables //list the common bag separately since it does not adhere to the naming convention of package boxes
                                        .Where(k => k.Key.StartsWith("CommonBag_")))
                                   .ToList();

            // Fresh dictionaries each pass, so loot tables reached in an earlier pass are loaded
            // again.
            mLootTables = new Dictionary<string, List<GachaTableEntry>>();
            mGachaBoxes = new Dictionary<string, GachaBox>();
            foreach (var table in gachaBoxes)
            {
                var dbTable2 = table.Value;
                var boxRewards = SmartTableLoader.LoadTableAsList<GachaBoxItem>(dbTable2);
                var gachaBox = new GachaBox(dbTable2.Name, boxRewards);
                mGachaBoxes.Add(dbTable2.Name, gachaBox);
                boxRewards.ForEach(reward =>
                {
                    LoadLootTablesRecursive(reward.RewardTable);
                });
            }

            //NOTE: Gacha Items
            mItemDefs[InventoryItemType.Gacha] = new Dictionary<string, GameItem>();
            if (MetaDatabase.Tables.TryGetValue("STORE_GACHA", out dbTable))
            {
                var items = SmartTableLoader.LoadTableAsList<StoreItem>(dbTable);
                if (items != null)
                {

                    items.ForEach(x =>
                    {
                        var gachaItem = new GameItem
                        {
                            StoreId = x.Id,
                            LocSingular = x.Loc,
                            LocDescription = x.LocDesc,
                            StoreImage = x.ImageURI
                        };

                        // Gacha entries are built from store rows keyed by Id; a duplicate id
                        // throws on Add.
                        mItemDefs[InventoryItemType.Gacha].Add(x.Id, gachaItem);
                        mItemCategories[x.Id] = InventoryItemType.Gacha;
                    });
                }
            }

			mItemDefs[InventoryItemType.IAP] = new Dictionary<string, GameItem>();
			if (MetaDatabase.Tables.TryGetValue("IAPData", out dbTable))
			{
				var iAPItems = SmartTableLoader.LoadTableAsList<StoreIAPItem>(dbTable);
				iAPItems.ForEach(item =>
				{
					mItemDefs[InventoryItemType.IAP].Add(item.StoreId, item);
                    mItemCategories[item.StoreId] = InventoryItemType.IAP;
                });
			}

            mItemDefs[InventoryItemType.Pack] = new Dictionary<string, GameItem>();
            if (MetaDatabase.Tables.TryGetValue("StorePacks", out dbTable))
            {
                var packItems = SmartTableLoader.LoadTableAsList<StorePackItem>(dbTable);
                packItems.ForEach(item =>
                {
                    mItemDefs[InventoryItemType.Pack].Add(item.StoreId, item);
                    mItemCategories[item.StoreId] = InventoryItemType.Pack;
                });
            }

            // Level to energy, kept in the public EnergyTable; each row overwrites its key.
            if (MetaDatabase.Tables.TryGetValue("EnergyTable", out dbTable))
            {
                foreach (object[] itemArray in dbTable.Rows)
                {
                    var level = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("Level")]);
                    var energy = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("Energy")]);
                    EnergyTable[level] = energy;
                }
            }

            if (MetaDatabase.Tables.TryGetValue("EnergyTick", out dbTable))
            {
                // Only the first row of these single-row sheets is read; an empty sheet keeps the
                // property initialiser values.
                var row = dbTable.Rows.FirstOrDefault();
                Common.LogUtils.Assert(row != null, "Unable to find EnergyTick data");
                if (row != null)
                {
                    var campaignTick = Convert.ToInt32(row[dbTable.GetFieldIndex("CampaignTime")]);
                    CampaignEnergyTick = campaignTick;
                    var binTick = Convert.ToInt32(row[dbTable.GetFieldIndex("BinTime")]);
                    BinEnergyTick = binTick;
                }
            }

            if (MetaDatabase.Tables.TryGetValue("EnergyRefreshAmount", out dbTable))
            {
                var row = dbTable.Rows.FirstOrDefault();
                Common.LogUtils.Assert(row != null, "Unable to find EnergyRefreshAmount data");
                if (row != null)
                {
                    var amt = Convert.ToInt32(row[dbTable.GetFieldIndex("Amount")]);
                    EnergyRefreshAmount = amt;
                }
            }

            if (MetaDatabase.Tables.TryGetValue("EnergyRefresh", out dbTable))
            {
                foreach (object[] itemArray in dbTable.Rows)
                {
                    var tier = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("Tier")]);
                    var cost = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("Cost")]);
                    mEnergyRefreshCosts[tier] = cost;
                }
            }

            if (MetaDatabase.Tables.TryGetValue("PvpRefresh", out dbTable))
            {
                foreach (object[] itemArray in dbTable.Rows)
                {
                    var refreshes = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("DailyRefreshes")]);
                    var cost = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("Cost")]);
                    mPvpRefreshCosts[refreshes] = cost;
                }
            }

            if (MetaDatabase.Tables.TryGetValue("PvpSkipCooldown", out dbTable))
            {
                foreach (object[] itemArray in dbTable.Rows)
                {
                    var skips = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("DailySkips")]);
                    var cost = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("Cost")]);
                    mPvpSkipCooldownCosts[skips] = cost;
                }
            }

            if (MetaDatabase.Tables.TryGetValue("FreeItemTimers", out dbTable))
            {
                foreach (object[] itemArray in dbTable.Rows)
                {
                    var id = Convert.ToString(itemArray[dbTable.GetFieldIndex("Id")]);
                    var time = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("SecondsUntilRefresh")]);
                    FreeItemTimers[id] = time;
                }
            }

            if (MetaDatabase.Tables.TryGetValue("LevelGatedContent", out dbTable))
            {
                foreach (object[] itemArray in dbTable.Rows)
                {
                    var id = Convert.ToString(itemArray[dbTable.GetFieldIndex("ContentId")]);
                    var time = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("LevelReq")]);
                    LevelGatedContent[id] = time;
                }
            }

            // Sheet values written here overwrite any caps SetCRMNodeCaps copied in earlier, and
            // since mHasCrmOverwrite stays set, those CRM caps are not fetched again after a
            // reload.
            if (MetaDatabase.Tables.TryGetValue("DefaultNodeCaps", out dbTable))
            {
                foreach (object[] itemArray in dbTable.Rows)
                {
                    var type = Convert.ToString(itemArray[dbTable.GetFieldIndex("CapType")]);
                    var amt = Convert.ToInt32(itemArray[dbTable.GetFieldIndex("CapAmount")]);
                    DefaultNodeCaps[type] = amt;
                }
            }
        }

        /// <summary>
        /// Free item id to SecondsUntilRefresh, from the FreeItemTimers sheet.
        /// </summary>
        public Dictionary<string, int> FreeItemTimers { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// Content id to the player level required, from the LevelGatedContent sheet.
        /// </summary>
        public Dictionary<string, int> LevelGatedContent { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// Cap type to amount; seeded from the DefaultNodeCaps sheet and overridden by positive CRM
        /// values.
        /// </summary>
        public Dictionary<string, int> DefaultNodeCaps { get; set; } = new Dictionary<string, int>();

        /// <summary>
        /// Weights for GetRandomCraftableGachaID; they sum to 100, so each weight is that box's
        /// chance in percent.
        /// </summary>
        Dictionary<string, int> mGachaBoxCraftTable { get; set; } = new Dictionary<string, int>()
        {
            {"BlindBagRewards_Common", 90},
            {"BlindBagRewards_Rare", 7},
            {"BlindBagRewards_Epic", 2},
            {"BlindBagRewards_Legendary", 1},
        };

		/// <summary>
		/// Reads the whole asset as UTF-8 JSON and converts it to gear stats keyed by name; a
		/// missing or empty file gives an empty dictionary.
		/// </summary>
		private Dictionary<string, GearStats> ParseGearStatsJson(string fileName)
		{
			var stats = new Dictionary<string, GearStats>();
			JObject jsonData = new JObject();
			if (GlfStream.Exists(fileName))
			{
				using (AssetStream file = AssetStream.OpenRead(fileName, false))
				{
					if (file.CanRead && file.Length > 0)
					{

						Byte[] bytes = new Byte[file.Length];
						file.Read(bytes, 0, (int)file.Length);
						string data = System.Text.Encoding.UTF8.GetString(bytes);
						jsonData = Json.LoadObject(data);
						file.Close();
						stats = jsonData.ToObject<Dictionary<string, GearStats>>();
					}
				}
			}
			return stats;
		}

        /// <summary>
        /// Reads a JSON array with one element per gear tier, where tier numbers are array position
        /// plus one. A skipped element therefore leaves a gap: if element 1 is malformed, the
        /// result holds tiers 1 and 3.
        /// </summary>
        private List<MinifigGearTierInfo> ParseGearJson(string fileName)
        {
            var gearTierInfoList = new List<MinifigGearTierInfo>();
            JArray jsonData = new JArray();
            if (GlfStream.Exists(fileName))
            {
                using (AssetStream file = AssetStream.OpenRead(fileName, false))
                {
                    if (file.CanRead && file.Length > 0)
                    {

                        Byte[] bytes = new Byte[file.Length];
                        file.Read(bytes, 0, (int)file.Length);
                        string data = System.Text.Encoding.UTF8.GetString(bytes);
                        jsonData = Json.LoadArray(data);
                        file.Close();

                        //NOTE: Each entry in here represents a character's gear stats at that tier
                        //      The data is formatted as follows:
                        //      1. gear it will unlock
                        //      2. cummulative stats packed with the new gear
                        //      3. tier completion bonus
                        for (int i = 0; i < jsonData.Count; i++)
                        {
                            var tierInfo = new MinifigGearTierInfo();
                            tierInfo.Tier = i + 1;
                            // An element with any count other than three is logged and skipped
                            // rather than partly loaded.
                            if (jsonData[i].Count() == 3)
                            {
                                // Loads Gear 
                                for (int j = 0; j < jsonData[i][0].Count(); j++)
                                {
                                    // Gear names map to slots by position, so the nth name fills
                                    // the slot whose enum value is n.
                                    tierInfo.Gears.Add((MinifigGear.Slots)j, jsonData[i][0][j].ToString());
                                }

                                // Loads Cumulative Stats 
                                jsonData[i][1].Values<JProperty>().ForEach(attribute =>
                                {
                                    // Attribute names must match MinifigAttributeId names exactly
                                    // and values must parse as integers, or Enum.Parse or
                                    // Int32.Parse throws.
                                    var attributeType = (MinifigAttributeId)Enum.Parse(typeof(MinifigAttributeId), attribute.Name);
                                    tierInfo.CumulativeStats.Add(attributeType, Int32.Parse(attribute.Value.ToString()));
                                });


                                // Loads Tier Completion Bonus
                                jsonData[i][2].Values<JProperty>().ForEach(attribute =>
                                {
                                    var attributeType = (MinifigAttributeId)Enum.Parse(typeof(MinifigAttributeId), attribute.Name);
                                    tierInfo.TierCompletionBonus.Add(attributeType, Int32.Parse(attribute.Value.ToString()));
                                });
                                gearTierInfoList.Add(tierInfo);
                            }
                            else
                            {
                                LogUtils.Error($"Gear tier {tierInfo.Tier} from {fileName} ignored. Info mismatch. Should have 3 entries [gear, stats, completion bonus], but found {jsonData[i].Count()} \n {jsonData[i]}");
                            }

                        }
                    }
                }
            }

            return gearTierInfoList;
        }

        /// <summary>
        /// Loads a reward table and every table its entry ids name, depth first. The ContainsKey
        /// guard also stops cycles and shared subtables from recursing twice; an id that is not a
        /// sheet name ends that branch as a plain item.
        /// </summary>
        private void LoadLootTablesRecursive(string rewardName)
        {
            if (MetaDatabase.Tables.TryGetValue(rewardName, out var table))
            {
                if (!mLootTables.ContainsKey(table.Name)) //Do not repopulate tables. Remove this to force reload
                {
                    mLootTables[table.Name] = SmartTableLoader.LoadTableAsList<GachaTableEntry>(table);

                    // The recursion walks a second load of the same sheet rather than the list
                    // stored just above.
                    SmartTableLoader.LoadTableAsList<GachaTableEntry>(table).ForEach(entry =>
                    {
                        LoadLootTablesRecursive(entry.Id);
                    });
                }
            }
            //If a loot table shouldn't be present, it will just fail silently
        }

		#region GameItem Utils
		/// <summary>
		/// Returns the category recorded while loading; a minifig id yields MinifigShard and a set
		/// id SetShard.
		/// </summary>
		public InventoryItemType TryGetCategoryType(string storeId)
        {
			InventoryItemType category = InventoryItemType.None;
			mItemCategories.TryGetValue(storeId, out category);
            return category;
        }

		/// <summary>
		/// The typed lookups return null for an unknown id but throw KeyNotFoundException if the
		/// category was never loaded.
		/// </summary>
		public MinifigItem TryGetMinifigItem(string storeId)
		{
			GameItem minifig = null;
			mItemDefs[InventoryItemType.Minifig]?.TryGetValue(storeId, out minifig);
			return (MinifigItem)minifig;
        }

        public GameItem TryGetMinifigShard(string storeId)
        {
            GameItem minifigShard = null;
            mItemDefs[InventoryItemType.MinifigShard]?.TryGetValue(storeId, out minifigShard);
            return minifigShard;
        }

        /// <summary>
        /// Adds up MinifigShardTable values for every rank key up to the minifig's StartingRank,
        /// stopping at the first key above it, so keys must enumerate in ascending order. Example:
        /// {1: 10, 2: 20, 3: 50} with StartingRank 2 gives 30. Unknown minifigs give 0.
        /// </summary>
        public int GetMinifigStartingShards(string storeId)
        {
            int minifigStartingShards = 0;
            MinifigItem minifigItem = TryGetMinifigItem(storeId);
            if (minifigItem != null)
            {
                int startingRank = minifigItem.StartingRank;
                foreach (var cost in MinifigShardTable)
                {
                    if (startingRank >= cost.Key)
                        minifigStartingShards += (int)cost.Value;
                    else
                        break;
                }
            }
            return minifigStartingShards;
        }

        /// <summary>
        /// Unknown minifigs start at rank 1.
        /// </summary>
        public int GetMinifigStartingRank(string storeId)
        {
            return TryGetMinifigItem(storeId)?.StartingRank ?? 1;
        }

        /// <summary>
        /// Same cumulative walk as GetMinifigStartingShards, over MinifigRankUpCostTable. Example:
        /// {1: 0, 2: 100, 3: 250} with StartingRank 3 gives 350.
        /// </summary>
        public int GetMinifigStartingRankCost(string storeId)
        {
            int minifigStartingRankCost = 0;
            MinifigItem minifigItem = TryGetMinifigItem(storeId);
            if (minifigItem != null)
            {
                int startingRank = minifigItem.StartingRank;
                foreach(var rankUpCost in MinifigRankUpCostTable)
                {
                    if (startingRank >= rankUpCost.Key)
                        minifigStartingRankCost += (int)rankUpCost.Value;
                    else
                        break;
                }
            }
            return minifigStartingRankCost;
		}

		/// <summary>
		/// Matches by prefix: returns the first IAP item whose store id begins entryId, in
		/// dictionary order. Example: entryId gems_small_v2 matches a stored key gems_small. When
		/// one key prefixes another, whichever enumerates first wins.
		/// </summary>
		public StoreIAPItem FindIAPItem(string entryId)
		{
			GameItem iapItem = null;
			var iapItems = mItemDefs[InventoryItemType.IAP];
			if(iapItems != null)
			{
				foreach(var item in iapItems)
				{
					if(entryId.IndexOf(item.Key) == 0)
					{
						iapItem = item.Value;
						break;
					}
				}
			}
			return (StoreIAPItem)iapItem;
		}

		public StoreIAPItem TryGetIAPItem(string storeId)
		{
			GameItem iapItem = null;
			mItemDefs[InventoryItemType.IAP]?.TryGetValue(storeId, out iapItem);
			return (StoreIAPItem)iapItem;
		}

        public StorePackItem TryGetPackItem(string storeId)
        {
            GameItem packItem = null;
            mItemDefs[InventoryItemType.Pack]?.TryGetValue(storeId, out packItem);
            return (StorePackItem)packItem;
        }

		public SetItem TryGetSetItem(string storeId)
		{
			GameItem set = null;
			mItemDefs[InventoryItemType.LegoSet]?.TryGetValue(storeId, out set);
			return (SetItem)set;
        }

        public CurrencyItem TryGetCurrencyItem(string storeId)
        {
            GameItem currency = null;
            mItemDefs[InventoryItemType.Currency]?.TryGetValue(storeId, out currency);
            return (CurrencyItem)currency;
        }

        /// <summary>
        /// Returns the live values collection of the Currency category.
        /// </summary>
        public IEnumerable<GameItem> TryGetAllCurrencyItems()
        {
            var currencies = mItemDefs[InventoryItemType.Currency]?.Values;
            return currencies;
        }

        [Obsolete("Deprecated, please use TryGetCurrencyItem(CurrencyTypeKey.kMinifigXP)")]
        public MinifigXPItem TryGetMinifigXPItem(string storeId)
        {
            GameItem minifigXp = null;
            mItemDefs[InventoryItemType.MinifigXPItem]?.TryGetValue(storeId, out minifigXp);
            return (MinifigXPItem)minifigXp;
        }

        public MinifigAbilityItem TryGetMinifigAbilityItem(string storeId)
        {
            GameItem minifigAbility = null;
            mItemDefs[InventoryItemType.MinifigAbilityItem]?.TryGetValue(storeId, out minifigAbility);
            return (MinifigAbilityItem)minifigAbility;
        }

        public IEnumerable<MinifigItem> TryGetAllMinifigItems()
        {
            IEnumerable<MinifigItem> minifigs = mItemDefs[InventoryItemType.Minifig]?.Values.Cast<MinifigItem>();
            return minifigs;
        }

        public IEnumerable<SetItem> TryGetAllSetItems()
        {
            IEnumerable<SetItem> sets = mItemDefs[InventoryItemType.LegoSet]?.Values.Cast<SetItem>();
            return sets;
        }

        /// <summary>
        /// A set counts as locked when the profile holds no data for its store id.
        /// </summary>
        public List<SetItem> TryGetAllLockedSetItems()
        {
            var allLegoSets = TryGetAllSetItems();
            var lockedSets = new List<SetItem>();
            foreach (var set in allLegoSets)
            {
                if (PlayerProfile.Instance.LegoSetsProfileData.GetLegoSetData(set.StoreId) == null)
                {
                    lockedSets.Add(set);
                }
            }
            return lockedSets;
        }

        [Obsolete("Deprecated, please use TryGetAllCurrencyItems() or TryGetCurrencyItem(CurrencyTypeKey.kMinifigXP)")]
        public IEnumerable<MinifigXPItem> TryGetAllMinifigXPItems()
        {
            IEnumerable<MinifigXPItem> minifigXps = mItemDefs[InventoryItemType.MinifigXPItem]?.Values.Cast<MinifigXPItem>();
            return minifigXps;
        }

        public IEnumerable<MinifigAbilityItem> TryGetAllMinifigAbilityItems()
        {
            IEnumerable<MinifigAbilityItem> minifigAbilities = mItemDefs[InventoryItemType.MinifigAbilityItem]?.Values.Cast<MinifigAbilityItem>();
            return minifigAbilities;
        }

        /// <summary>
        /// Linear search through all gear; returns null when no gear has that id.
        /// </summary>
        public GearItem TryGetGearItem(string storeId)
        {
            IEnumerable<GearItem> minifigGears = TryGetAllGearItems().Where(i => i.StoreId == storeId);
            if (minifigGears.Count() > 0)
            {
                return minifigGears.First();
            }
            return null;
        }

        public IEnumerable<GearItem> TryGetAllGearItems()
        {
            IEnumerable<GearItem> minifigGears = mItemDefs[InventoryItemType.Gear]?.Values.Cast<GearItem>();
            return minifigGears;
        }

        /// <summary>
        /// Returns the set's rewards stored under key 0, cast to SetReward; an empty id, an unknown
        /// set or a missing key gives an empty sequence. The cast is lazy, so a non-SetReward
        /// element throws only when enumerated.
        /// </summary>
        public IEnumerable<SetReward> TryGetRewardsForSet(string setStoreId)
        {
            if (string.IsNullOrEmpty(setStoreId))
            {
                return new List<SetReward>();
            }
            else
            {
                var set = TryGetSetItem(setStoreId);
                var Rewards = new List<Reward>();
                if (set != null)
                {
                    var rankZeroReward = 0;
                    set.CollectionRewards.Rewards.TryGetValue(rankZeroReward, out Rewards);
                }

                IEnumerable<SetReward> setRewards = (Rewards ?? new List<Reward>()).Cast<SetReward>();
                return setRewards;
            }
        }

        /// <summary>
        /// Returns the id column of the GameObjects sheet, or an empty array when that sheet is
        /// absent.
        /// </summary>
        public string[] GetAllGameObjects()
        {
            string[] gameObjectNames = new string[] { };
            if (MetaDatabase.Tables.TryGetValue("GameObjects", out var table))
            {
                gameObjectNames = table.GetColumnForField<string>("id");
            }

            return gameObjectNames;
        }

        /// <summary>
        /// Searches categories in dictionary order and returns the first match's LocSingular; a
        /// minifig id sits in both Minifig and MinifigShard, and whichever category enumerates
        /// first answers. Unknown ids return the id itself.
        /// </summary>
        public string GetItemTitle(string id)
        {
            foreach (InventoryItemType currSubType in mItemDefs.Keys)
            {
                if (mItemDefs[currSubType].ContainsKey(id))
                {
                    return mItemDefs[currSubType][id]?.LocSingular;
                }
            }
            return id;
        }

        public string GetItemDescription(string id)
        {
            foreach (InventoryItemType currSubType in mItemDefs.Keys)
            {
                if (mItemDefs[currSubType].ContainsKey(id))
                {
                    return mItemDefs[currSubType][id]?.LocDescription;
                }
            }
            return id;
        }

        /// <summary>
        /// Picks the image by the category recorded in mItemCategories and returns it when
        /// non-empty; otherwise it asserts and returns an empty string. Minifig ids resolve to
        /// their shard image under the shards folder prefix.
        /// </summary>
        public string GetItemImage(string id)
        {
			if (ItemCategories.TryGetValue(id, out var currSubType))
			{
                var path = "";
                switch (currSubType)
                {
				    case InventoryItemType.MinifigShard:
					    path = "Menus/images/resources/shards/mfShards/" + TryGetMinifigShard(id).GetFullImagePath();
					    break;
				    case InventoryItemType.SetShard:
					    path = TryGetSetItem(id)?.GetFullShardImagePath();
					    break;
				    case InventoryItemType.LegoSet:
					    path = TryGetSetItem(id)?.GetFullImagePath();
					    break;
				    case InventoryItemType.Currency:
					    path = TryGetCurrencyItem(id)?.GetFullImagePath();
					    break;
				    case InventoryItemType.MinifigXPItem:
					    path = TryGetMinifigXPItem(id)?.GetFullImagePath();
					    break;
				    case InventoryItemType.Gear:
					    path = TryGetAllGearItems().ToList().Find((x) => x.StoreId == id).GetFullImagePath();
					    break;
				    case InventoryItemType.Gacha:
					    // Gacha images are stored as a full path already, so no path helper is
					    // applied.
					    path = mItemDefs[InventoryItemType.Gacha][id].StoreImage;
					    break;
                    case InventoryItemType.MinifigAbilityItem:
                        path = TryGetMinifigAbilityItem(id)?.GetFullImagePath();
                        break;
                    default:
					    break;
                }

                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
			}

            LogUtils.Assert(false, "could not find game item: " + id + ".");
            return "";
        }

        /// <summary>
        /// Backer image by category; ids with no category, or categories not listed, give an empty
        /// string.
        /// </summary>
        public string GetItemBackerImage(string id)
        {
			if (ItemCategories.TryGetValue(id, out var currSubType))
			{
				switch (currSubType)
				{
                    case InventoryItemType.MinifigAbilityItem:
                        return TryGetMinifigAbilityItem(id).BackerImagePath;
                    case InventoryItemType.Gear:
                        return TryGetGearItem(id).BackerImagePath;
                    case InventoryItemType.MinifigShard:
                        return TryGetMinifigShard(id).BackerImagePath;
                    case InventoryItemType.SetShard:
						return TryGetSetItem(id)?.BackerImagePath;
					case InventoryItemType.LegoSet:
						return TryGetSetItem(id)?.BackerImagePath;
					case InventoryItemType.Currency:
						return TryGetCurrencyItem(id)?.BackerImagePath;
					case InventoryItemType.MinifigXPItem:
						return TryGetMinifigXPItem(id)?.BackerImagePath;
					case InventoryItemType.Gacha:
						return mItemDefs[InventoryItemType.Gacha][id].BackerImagePath;
					default:
						break;
				}
			}
			return string.Empty;
		}

        /// <summary>
        /// Only gear has a tier image; every other category gives an empty string.
        /// </summary>
        public string GetItemTierImage(string id)
        {
			if (ItemCategories.TryGetValue(id, out var currSubType))
			{
				switch (currSubType)
				{
					case InventoryItemType.Gear:
						return TryGetGearItem(id).TierImagePath;
					default:
						break;
				}
			}
			return string.Empty;
		}
		#endregion

		/// <summary>
		/// Weighted pick over mGachaBoxCraftTable: a random value from rng.Next(0, weightSum) is
		/// reduced by each weight in turn until it falls below one. Example: weights 90, 7, 2, 1
		/// and a roll of 95 give 95 - 90 = 5, which is below 7, so the Rare box is chosen. The
		/// empty-string return covers an empty table.
		/// </summary>
		public string GetRandomCraftableGachaID()
        {
            var weightSum = 0;
            mGachaBoxCraftTable.ForEach(item =>
                weightSum += item.Value);

            FastRandom rng = new FastRandom();
            var rand = rng.Next(0, weightSum);
            var gachaTable = new GachaTableEntry();

            foreach (var item in mGachaBoxCraftTable)
            {
                if (rand < item.Value)
                    return item.Key;
                else
                    rand -= item.Value;
            }

            return string.Empty;
        }

        #region LevelInfo
        /// <summary>
        /// Loads the player level curve and level-up rewards from Design/LevelUpRewards.xlsx once,
        /// and only when both ExpRequired and Rewards sheets exist. mIsInitialized is set even when
        /// the workbook or sheets are missing, so a failed load is not retried.
        /// </summary>
        public void InitLevelInfo()
        {
            if (mIsInitialized) return;

            if (mLevelInfo.ExpTable != null)
            {
                LogUtils.Info("GameDatabase has already initialized level info.");
                return;
            }

            var dbSetURI = "Design/LevelUpRewards.xlsx";
            Database dbSet = Database.GetDatabase(dbSetURI);

			LogUtils.Assert(dbSet != null, "Set database is missing for " + dbSetURI);
			if (dbSet != null)
			{

                if (dbSet.Tables.TryGetValue("ExpRequired", out var expConfigTable) &&
                    dbSet.Tables.TryGetValue("Rewards", out var levelConfigTable))
                {
                    var expTable = new Dictionary<int, long>();

                    foreach (object[] row in expConfigTable.Rows)
                    {
                        var level = Convert.ToInt32(row[expConfigTable.GetFieldIndex("Level")]);
                        var exp = Convert.ToInt64(row[expConfigTable.GetFieldIndex("ExpRequired")]);

                        // A repeated level keeps the experience value of its last row.
                        expTable[level] = exp;
                    }

                    LogUtils.Assert(expTable != null, "Level Up Experience Required Dicionary Is Null.");
                    if (expTable != null)
                    {
                        mLevelInfo.SetExperienceTable(expTable);
                    }

                    foreach (object[] row in levelConfigTable.Rows)
                    {
                        int level = Convert.ToInt32(row[levelConfigTable.GetFieldIndex("Level")]);
                        string item = Convert.ToString(row[levelConfigTable.GetFieldIndex("Item")]);
                        // Rows with an empty Item are skipped; several rows for one level each add
                        // a reward.
                        uint amount = Convert.ToUInt32(row[levelConfigTable.GetFieldIndex("Amount")]);

                        if (!String.IsNullOrEmpty(item))
                        {
                            // Add the reward to the level info.
                            mLevelInfo.AddReward(level, item, amount);
                        }
                    }
                }
            }

            mIsInitialized = true;
        }

		private bool mIsInitialized = false;
		#endregion

		/// <summary>
		/// Minifigs without a loaded calculator get a new FakeMinifigAttributesCalculator on each
		/// call rather than null.
		/// </summary>
		public IMinifigAttributesCalculator GetMinifigAttributesCalculator(string storeId)
        {
            return mAttributeCalculators.TryGetValue(storeId, out var minifigAttributesCalculator)
                ? (IMinifigAttributesCalculator)minifigAttributesCalculator
                : new FakeMinifigAttributesCalculator();
        }

		/// <summary>
		/// Row shape for the Tags and HiddenTags sheets in minifig and set workbooks.
		/// </summary>
		private class TagsTableRow
		{
			public string Tag { get; set; }
		}

		/// <summary>
		/// Every stored social event by event id; the event callbacks and TryRemoveEventById keep
		/// it in step with EventsCampaignDataList.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, lannelia.SocialEvent> EventsDataList { get; set; }
			= new System.Collections.Generic.Dictionary<string, lannelia.SocialEvent>();

		/// <summary>
		/// Set only from new events and not cleared when that event is removed.
		/// </summary>
		public string LeaderboardEventId { get; private set; } = string.Empty;

		/// <summary>
		/// Campaign data by event id, added by AddEvent, possibly only after content loads, and
		/// removed with the event.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, EventCampaignData> EventsCampaignDataList { get; set; } = new System.Collections.Generic.Dictionary<string, EventCampaignData>();

		/// <summary>
		/// Plain delegate fields rather than events, so any holder of the instance can invoke or
		/// replace them.
		/// </summary>
		public EventHandler<EventCampaignData> OnCampaignEventAdded;

        public EventHandler<EventCampaignData> OnCampaignEventRemoved;

        public Action OnCampaignEventViewed;

        public Action OnDailyEventDataChanged;

        public int MarketplaceRefreshTimeSec { get; private set; } = 4150;

		public int GuildRefreshTimeSec { get; private set; } = 4150;

		public int BinRefreshTimeSec { get; private set; } = 4150;

		public int PvPRefreshTimeSec { get; private set; } = 4150;

        public Dictionary<int, int> EnergyTable { get; set; } = new Dictionary<int, int>();

        /// <summary>
        /// Null when the application has no world.
        /// </summary>
        public static GameDatabase Instance => Ixtarex.Engine.GameApplication.Instance.World?.GetGlobalComponent<GameDatabase>();
        private string mMetaDatabasePath;
        private Database mMetaDatabase;
		/// <summary>
		/// Becomes true after the first CRM response converts to a non-null GameCRMData.
		/// </summary>
		private bool mHasCrmOverwrite = false;
	}
}
