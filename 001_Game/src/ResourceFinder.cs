/*
 * Builds a reverse index, RewardLookup, from each reward item id to every place the player can get
 * it: campaign, challenge and event battles, store slots and gacha boxes, set rewards,
 * achievements, dailies and the login calendar. OnStart fills it from the game database, the store
 * and the profile, then subscribes to their change events so each source can refresh its own
 * slice. Store, set and calendar updates remove their old entries before adding new ones. The
 * component also tracks active events and publishes notifications for unviewed ones.
 */
namespace Game
{
	using Common;
	using Game.Components;
	using Game.Components.Notifications;
	using Game.Components.UI;
	using Ixtarex.Engine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;
	using System.Linq;

	using Ixtarex.Templates;

	[Component("World/Scene/ResourceDatabase")]
	public class ResourceDatabase : GameComponent
	{
		public GameObject Container { get; set; }

		[Browsable(false)]
		public Dictionary<string, ResourceFinderEntry> RewardLookup { get; set; } = new Dictionary<string, ResourceFinderEntry>();

		/// <summary>
		/// Event name to the event's NotificationEnabled flag; a key here means the event's battles
		/// have been indexed.
		/// </summary>
		public Dictionary<string, bool> ActiveEvents = new Dictionary<string, bool>();

		/// <summary>
		/// Ids skipped when indexing battle, set and calendar rewards.
		/// </summary>
		private IReadOnlyList<string> ResourceFilter = new List<string> { "ProfileXP", "SoftCurrency", "MinifigXP", "XP_tier1", "XP_tier2", "XP_tier3", "XP_tier4" };
		/// <summary>
		/// Ids that received store info in the last store pass, so the next pass can clear just
		/// those entries before rebuilding.
		/// </summary>
		private List<string> StoreItemsInUse = new List<string>();


		/// <summary>
		/// Item ids indexed once in OnStart under the Achievements screen; DailyItems is indexed
		/// the same way under Dailies.
		/// </summary>
		public List<string> AchievementItems { get; set; } = new List<string>();

		public List<string> DailyItems { get; set; } = new List<string>();

		public ResourceDatabase()
		{
		}

		public override void OnStart()
		{
			base.OnStart();

			GameDatabase database = GameDatabase.Instance;

			// Events already in the database are indexed here before the subscription below takes
			// over later ones; ended events are skipped.
			List<EventCampaignData> events = database.EventsCampaignDataList.Values.ToList();

			foreach (var iter in events)
			{
				if (!iter.EventTimeInfo.EventEnded)
					OnCampaignAdded(null, iter);
			}

			database.OnCampaignEventAdded += OnCampaignAdded;
			database.OnCampaignEventRemoved += OnCampaignRemoved;
			database.OnCampaignEventViewed += UpdateEventNotifications;
			database.OnSetDataChanged += OnSetsChanged;
			database.OnDailyEventDataChanged += OnDailiesChanged;

			StoreManagerComponent storeManager = StoreManagerComponent.Instance;

			// Indexes the store now if it is ready, and again on every initialisation or offline
			// store update.
			if (storeManager.IsStoreInitialized)
			{
				OnStoreUpdated();
			}

			storeManager.OnStoreInitialized += OnStoreUpdated;
			storeManager.OnOfflineStoreUpdated += (type, items) => OnStoreUpdated();

			SetupSets(database.TryGetAllSetItems());

			foreach (var item in AchievementItems)
			{
				AddRewardInfo(item, new ResourceFinderAchievementInfo(){ Type = ResourceLocationType.Achievement, Category = ActivitiesMenuController.Screen.Achievements });
			}

			foreach (var item in DailyItems)
			{
				AddRewardInfo(item, new ResourceFinderAchievementInfo() { Type = ResourceLocationType.Achievement, Category = ActivitiesMenuController.Screen.Dailies });
			}

			// The profile subscription is made only when campaign profile data already exists; the
			// call after it publishes the initial notification state.
			if (PlayerProfile.Instance?.CampaignProfileData != null)
			{
				PlayerProfile.Instance.CampaignProfileData.OnDailyCompletionsModified += UpdateEventNotifications;
			}

			UpdateEventNotifications();
		}

		/// <summary>
		/// The event template is instantiated under this object only to read its Campaign component
		/// and is destroyed right after indexing. A repeated event name or a missing template only
		/// asserts and leaves the index unchanged.
		/// </summary>
		public void OnCampaignAdded(object sender, EventCampaignData args)
		{
			if (!ActiveEvents.ContainsKey(args.EventName))
			{
				GameObject go = TemplateUtils.CreateObject(GameObject, args.FullTemplate);

				if (go != null)
				{
					ActiveEvents.Add(args.EventName, args.NotificationEnabled);
					AddCampaign(go.GetComponent<Campaign>(), ResourceLocationType.Event);
					go.Destroy();
					UpdateEventNotifications();
				}
				else
				{
					LogUtils.Assert(false, " Event " + args.EventName + " template not found.");
				}
			}
			else
			{
				LogUtils.Assert(false, " Event " + args.EventName + " has already been added.");
			}
		}

		/// <summary>
		/// Removing the name drops the event's notification on the refresh; unknown names are
		/// ignored.
		/// </summary>
		public void OnCampaignRemoved(object sender, EventCampaignData args)
		{
			if (ActiveEvents.ContainsKey(args.EventName))
			{
				ActiveEvents.Remove(args.EventName);
				UpdateEventNotifications();
			}
		}

		public void OnSetsChanged(object sender, IReadOnlyDictionary<string, GameItem> sets)
		{
			SetupSets(sets.Select(s => s.Value as SetItem));
		}

		/// <summary>
		/// Rebuilds only the Calendar achievement info: all existing Calendar entries are stripped
		/// from every item first, then each calendar entry adds one shared info object to each of
		/// its non-filtered items. Without a rewards calendar nothing changes, so old Calendar
		/// entries stay.
		/// </summary>
		public void OnDailiesChanged()
		{
			var calendar = PlayerProfile.Instance?.DailyLoginData?.RewardsCalendar;
			if (calendar == null)
			{
				return;
			}

			foreach (var existing in RewardLookup.Values)
			{
				existing.AchievementInfo.RemoveAll(a => a.Category == ActivitiesMenuController.Screen.Calendar);
			}

			foreach (var entry in calendar)
			{
				ResourceFinderAchievementInfo info = new ResourceFinderAchievementInfo() { Category = ActivitiesMenuController.Screen.Calendar, Type = ResourceLocationType.Achievement };

				foreach (var item in entry.Value)
				{
					if (ResourceFilter.Contains(item.ItemId))
					{
						continue;
					}

					AddRewardInfo(item.ItemId, info);
				}
			}
		}

		/// <summary>
		/// Each set's neighbourhood info is removed from every item before a fresh one is built, so
		/// repeated calls do not stack entries; sets not passed in keep their current entries.
		/// </summary>
		public void SetupSets(IEnumerable<SetItem> sets)
		{
			foreach (var set in sets)
			{
				foreach (var existing in RewardLookup.Values)
				{
					existing.NeighborhoodInfo.RemoveAll(n => n.SetId == set.StoreId);
				}
				CreateSetInfoObject(set.StoreId);
			}
		}

		/// <summary>
		/// Clears the store info of the items from the last pass, then rebuilds it from the four
		/// feature stores and the gacha store; items keep their non-store info throughout.
		/// </summary>
		private void OnStoreUpdated()
		{
			foreach (string itemInUse in StoreItemsInUse)
			{
				RewardLookup[itemInUse].StoreInfo.Clear();
			}
			StoreItemsInUse.Clear();

			StoreType[] defaultStoreTypes = new StoreType[]
			{
				StoreType.General,
				StoreType.Guild,
				StoreType.Mashup,
				StoreType.Arena
			};

			defaultStoreTypes.ForEach(store => SetResourceFinderInfoForFeatureStore(store));

			SetResourceFinderInfoForGachaStore();
		}

		/// <summary>
		/// Each available offline item is indexed by its StoreId with an info holding the store,
		/// the slot key and the item; a null item list is skipped.
		/// </summary>
		private void SetResourceFinderInfoForFeatureStore(StoreType storeType)
		{
			IReadOnlyDictionary<string, StoreOfflineItem> availableItems = StoreManagerComponent.Instance.GetAvailableOfflineItems(storeType);
			if (availableItems != null)
			{
				foreach (var item in availableItems)
				{
					string itemID = item.Value.StoreId;
					if (!StoreItemsInUse.Contains(itemID))
						StoreItemsInUse.Add(itemID);

					ResourceFinderStoreInfo info = new ResourceFinderStoreInfo(storeType, item.Key, item.Value);
					AddRewardInfo(itemID, info);
				}
			}
		}

		/// <summary>
		/// Gacha offers are indexed by what the box can give rather than by the box: each unique
		/// reward of the box named by the offer's StoreId gets a store info pointing at the gacha
		/// slot. Offers with no matching box are skipped.
		/// </summary>
		private void SetResourceFinderInfoForGachaStore()
		{
			IReadOnlyDictionary<string, StoreOfflineItem> availableItems = StoreManagerComponent.Instance.GetAvailableOfflineItems(StoreType.Gacha);
			if (availableItems == null) return;

			foreach (var item in availableItems)
			{
				IReadOnlyDictionary<string, GachaBox> boxes = GameDatabase.Instance.GachaBoxes;

				if (!boxes.ContainsKey(item.Value.StoreId))
				{
					continue;
				}

				GachaBox gachaBox = boxes[item.Value.StoreId];
				IReadOnlyList<GachaReward> products = gachaBox.GetAllUniqueRewards();

				foreach (var product in products)
				{
					string itemID = product.Id;
					if (!StoreItemsInUse.Contains(itemID))
						StoreItemsInUse.Add(itemID);

					// A new info per reward, so the same slot appears once in each reward's list.
					ResourceFinderStoreInfo info = new ResourceFinderStoreInfo(StoreType.Gacha, item.Key, item.Value);
					AddRewardInfo(product.Id, info);
				}
			}
		}

		/// <summary>
		/// Builds the EventAvailable list from scratch: an event counts only if its notification
		/// flag is set, the campaign manager knows it, it is currently active and the player has
		/// not viewed its campaign. The list replaces the previous one, so an empty list clears the
		/// notifications, and with no campaign manager it is always empty.
		/// </summary>
		private void UpdateEventNotifications()
		{
			CampaignManagerComponent campaignMgr = CampaignManagerComponent.Instance;
			CloneableList<ItemIdNotificationData> eventNotifications = new CloneableList<ItemIdNotificationData>();
			ActiveEvents.ForEach(evtID =>
			{
				if (campaignMgr != null)
				{
					if(evtID.Value)
					{
						EventCampaignData eventCampaign = campaignMgr.GetEventCampaignById(evtID.Key, refresh: false);

						if (eventCampaign != null && eventCampaign.EventTimeInfo.EventActive)
						{
							bool viewed = PlayerProfile.Instance?.CampaignProfileData?.HasCampaignBeenViewed(eventCampaign.Campaign.CampaignId) ?? false;
							if (!viewed)
							{
								var notification = new ItemIdNotificationData()
								{
									ID = evtID.Key,
									State = NotificationState.New,
								};
								eventNotifications.Add(notification);
							}
						}
					}
				}
			});

			NotificationManager.Instance?.Set(NotificationType.EventAvailable, eventNotifications);
		}

		/// <summary>
		/// Clears the whole index, including store, set and achievement info, then re-adds every
		/// campaign, challenge and permanent event from the campaign manager; the other sources are
		/// not re-added here.
		/// </summary>
		public void SyncCampaignData()
		{
			LogUtils.Info("Starting Sync...");

			RewardLookup.Clear();

			CampaignManagerComponent campaignMgr = CampaignManagerComponent.Instance;

			//Add Campaigns
			//----------------------------------------
			foreach (Campaign campaign in campaignMgr.Campaigns)
			{
				AddCampaign(campaign, ResourceLocationType.Campaign);
			}

			//Add Challenges
			//----------------------------------------
			foreach (Challenge challenge in campaignMgr.Challenges)
			{
				AddCampaign(challenge, ResourceLocationType.Challenge);
			}

			//Add Events
			//----------------------------------------
			foreach (Campaign campaign in campaignMgr.PermanentEvents)
			{
				AddCampaign(campaign, ResourceLocationType.Event);
			}

			LogUtils.Info("Finished Sync, please apply template.");
		}

		/// <summary>
		/// Replaces RewardLookup with a new empty dictionary instead of clearing the old one in
		/// place.
		/// </summary>
		public void ClearCampaignTemplate()
		{
			RewardLookup = null;
			RewardLookup = new Dictionary<string, ResourceFinderEntry>();
		}

		/// <summary>
		/// Walks every chapter and battle template; the loop indices become each info's Chapter and
		/// Battle, so both are zero-based positions within the campaign.
		/// </summary>
		private void AddCampaign(Campaign campaign, ResourceLocationType type)
		{
			List<List<ResourceFinderBattleInfo>> chapterInfo = new List<List<ResourceFinderBattleInfo>>();

			for (int i = 0; i < campaign.Chapters.Count; ++i)
			{
				List<ResourceFinderBattleInfo> battleInfo = new List<ResourceFinderBattleInfo>();

				CampaignChapter chapter = campaign.Chapters[i];

				for (int j = 0; j < chapter.BattleDefTemplates.Count; ++j)
				{
					ResourceFinderInfoBase info = CreateBattleInfoObject(campaign.CampaignId, campaign.CampaignNameLocKey, i, j, chapter.BattleDefTemplates[j], type);
				}
			}
		}

		/// <summary>
		/// The battle template is instantiated under this object just to read its BattleRewards and
		/// then destroyed. All rewards of one battle share the single info returned. First-time
		/// rewards are skipped except for events, and filtered ids are skipped.
		/// </summary>
		private ResourceFinderBattleInfo CreateBattleInfoObject(string campaignId, string campaignLocKey, int chapter, int battle, string template, ResourceLocationType type)
		{
			ResourceFinderBattleInfo info = new ResourceFinderBattleInfo()
			{
				CampaignId = campaignId,
				CampaignNameLocKey = campaignLocKey,
				Chapter = chapter,
				Battle = battle,
				Type = type
			};

			GameObject go = TemplateUtils.CreateObject(GameObject, template);
			BattleRewards component = go.GetComponent<BattleRewards>();

			foreach (var reward in component.Rewards)
			{
				if (type != ResourceLocationType.Event && reward.FirstTimeReward)
				{
					continue;
				}

				if (ResourceFilter.Contains(reward.Key))
				{
					continue;
				}

				AddRewardInfo(reward.Key, info);
			}

			go.Destroy();

			return info;
		}

		/// <summary>
		/// One shared neighbourhood info goes to each non-filtered reward of the set; a set with no
		/// reward list, or no database, returns an info that is indexed nowhere.
		/// </summary>
		private ResourceFinderNeighbourhoodInfo CreateSetInfoObject(string setId)
		{
			ResourceFinderNeighbourhoodInfo info = new ResourceFinderNeighbourhoodInfo()
			{
				SetId = setId,
				Type = ResourceLocationType.Neighbourhood
			};

			IEnumerable<SetReward> rewards = GameDatabase.Instance?.TryGetRewardsForSet(setId);
			if (rewards == null)
			{
				return info;
			}

			foreach (var reward in rewards)
			{
				if (ResourceFilter.Contains(reward.StoreID))
				{
					continue;
				}

				AddRewardInfo(reward.StoreID, info);
			}
			return info;
		}

		/// <summary>
		/// Creates the entry on first use of an id, so every key maps to a non-null entry.
		/// </summary>
		private void AddRewardInfo(string reward, ResourceFinderInfoBase info)
		{
			if (!RewardLookup.ContainsKey(reward))
			{
				RewardLookup.Add(reward, new ResourceFinderEntry());
			}

			RewardLookup[reward].AddResourceInfo(info);
		}
	}

	/// <summary>
	/// Locations of one item, one list per location type; AddResourceInfo picks the list from the
	/// info's Type.
	/// </summary>
	public class ResourceFinderEntry
	{
		public List<ResourceFinderBattleInfo> CampaignInfo = new List<ResourceFinderBattleInfo>();
		public List<ResourceFinderBattleInfo> EventInfo = new List<ResourceFinderBattleInfo>();
		public List<ResourceFinderBattleInfo> ChallengeInfo = new List<ResourceFinderBattleInfo>();
		public List<ResourceFinderBattleInfo> GuildInfo = new List<ResourceFinderBattleInfo>();
		public List<ResourceFinderStoreInfo> StoreInfo = new List<ResourceFinderStoreInfo>();
		public List<ResourceFinderNeighbourhoodInfo> NeighborhoodInfo = new List<ResourceFinderNeighbourhoodInfo>();
		public List<ResourceFinderAchievementInfo> AchievementInfo = new List<ResourceFinderAchievementInfo>();

		/// <summary>
		/// Duplicates are checked with Contains, which compares references since none of these
		/// classes override Equals, so a shared info is stored once per list. Achievement infos
		/// skip that check, and a Type with no case is dropped.
		/// </summary>
		public void AddResourceInfo(ResourceFinderInfoBase info)
		{
			switch (info.Type)
			{
				case ResourceLocationType.Campaign:
					if(!CampaignInfo.Contains(info))
						CampaignInfo.Add(info as ResourceFinderBattleInfo);
					break;
				case ResourceLocationType.Event:
					if(!EventInfo.Contains(info))
						EventInfo.Add(info as ResourceFinderBattleInfo);
					break;
				case ResourceLocationType.Challenge:
					if(!ChallengeInfo.Contains(info))
						ChallengeInfo.Add(info as ResourceFinderBattleInfo);
					break;
				case ResourceLocationType.Guild:
					if(!GuildInfo.Contains(info))
						GuildInfo.Add(info as ResourceFinderBattleInfo);
					break;
				case ResourceLocationType.Store:
					if(!StoreInfo.Contains(info))
						StoreInfo.Add(info as ResourceFinderStoreInfo);
					break;
				case ResourceLocationType.Achievement:
					AchievementInfo.Add(info as ResourceFinderAchievementInfo);
					break;
				case ResourceLocationType.Neighbourhood:
					if (!NeighborhoodInfo.Contains(info))
						NeighborhoodInfo.Add(info as ResourceFinderNeighbourhoodInfo);
					break;
			}
		}
	}

	public class ResourceFinderBattleInfo : ResourceFinderInfoBase
	{
		public string CampaignNameLocKey { get; set; } = "";
		public string CampaignId { get; set; } = "";
		public int Chapter { get; set; } = 0;
		public int Battle { get; set; } = 0;
	}

	public class ResourceFinderStoreInfo : ResourceFinderInfoBase
	{
		public StoreOfflineItem Item { get; private set; }
		public StoreType Store { get; private set; }
		/// <summary>
		/// Currency, Cost and Amount read through to the stored offline item on each access.
		/// </summary>
		public StoreCurrency Currency
		{
			get
			{
				return Item.Currency;
			}
		}
		public string Slot { get; private set; }
		public int Cost
		{
			get
			{
				return Item.Price;
			}
		}
		public int Amount
		{
            get
            {
				return Item.Quantity;
			}
		}

		/// <summary>
		/// True only when the player's store data has this store and the slot is not among its
		/// purchased items; a store missing from the profile counts as unavailable.
		/// </summary>
		public bool IsAvailable
		{
			get
			{
				StoreProfileData.StoreData data;

				if(PlayerProfile.Instance.StoreProfileData.Stores.TryGetValue(Store, out data))
				{
					return !data.PurchasedItems.Contains(Slot);
				}

				return false;
			}
		}

		public ResourceFinderStoreInfo(StoreType store, string slot, StoreOfflineItem item)
		{
			Store = store;
			Slot = slot;
			Item = item;
			Type = ResourceLocationType.Store;
		}
	}

	public class ResourceFinderNeighbourhoodInfo : ResourceFinderInfoBase
	{
		public string SetId { get; set; } = "";
	}

	public class ResourceFinderAchievementInfo : ResourceFinderInfoBase
	{
		public ActivitiesMenuController.Screen Category { get; set; }
	}

	public class ResourceFinderInfoBase
	{
		/// <summary>
		/// Chooses which list of ResourceFinderEntry the info is stored in.
		/// </summary>
		[TemplateIgnore(true)]
		public ResourceLocationType Type;
	}
}
