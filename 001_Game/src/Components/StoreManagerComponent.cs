/*
 * Keeps the client's store state in step with the game server and the CRM/IAP systems. Offline
 * store configs are fetched per store type and cached by type, and when the CRM config refreshes,
 * the online IAP item list and its promotion are re-parsed. On profile load, per-store time
 * checkers are wired to refetch configs when they elapse, and a concurrent fetch of every offline
 * store config runs; when that fetch finishes, OnStoreInitialized is raised. Purchases go to the
 * server first, and the returned result is applied to the player profile, currency, tracking and
 * achievements. Events tell listeners when offline configs, online items, timers or the free blind
 * bag cooldown change.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using LifetimeAttribute = Ixtarex.Engine.ComponentAttribute;
using lannelia;
using System.Collections.Generic;
using System;
using Common;
using System.Text;
using System.Linq;
using Game.Components.Store;
using Game.Components.UI;
using Newtonsoft.Json;
using static lannelia.CRMSystem;
using static lannelia.IAPSystem;
using System.Threading.Tasks;
using Game;
using Newtonsoft.Json.Linq;

namespace Game.Components
{
[LifetimeAttribute("Game/Manager/", false)]
public sealed class StoreManagerComponent : GameComponent
{
    public delegate void BlindBagTimerElapsedDelegate();
    /// <summary>
    /// Receives null items when ClearStoreConfig removes a store's config.
    /// </summary>
    public delegate void OfflineStoreUpdatedDelegate(StoreType type, Dictionary<string, StoreOfflineItem> items);
    public delegate void TimerCompleteDelegate(StoreType type);
    public delegate void TimerUpdateDelegate(StoreType type, TimeSpan timeRemaining);

    /// <summary>
    /// Offline configs keyed by store type. SetStoreConfig writes them and ClearStoreConfig removes
    /// them; reads here take no lock.
    /// </summary>
    private Dictionary<StoreType, StoreConfig>mStoreItems = new Dictionary<StoreType, StoreConfig>();

    /// <summary>
    /// Non-null only while a full config fetch is in flight. GetAllStoreConfigsAsync checks it to
    /// avoid starting a second batch, and the batch's last step sets it back to null.
    /// </summary>
    public TaskGroup StoreInitializationTasks;

    public bool IsStoreInitialized { get; private set; } = false;
    public List<StoreData> Stores { get; set; } = new List<StoreData>();

    public int CoppaMaxTimesRefreshed = 3;
    public int CoppaMaxEnergyRefreshed = 5;

    /// <summary>
    /// Taken when OnCrmConfigRefreshed swaps in a new item list, cache string and promotion
    /// together, and when GetAvailableOnlineItems copies the list.
    /// </summary>
    private readonly object mLockObject = new object();

    /// <summary>
    /// Shape of the "offline_store" CRM section deserialized in GetCrmConfig; only the "promotion"
    /// key is mapped.
    /// </summary>
    public class OfflineStoreSection
    {
        [JsonProperty("promotion")]
        public StorePromotion Promotion;
    }

    /// <summary>
    /// Replaced as a whole on each successful refresh rather than edited in place, so a copy taken
    /// under the lock is a consistent snapshot.
    /// </summary>
    private List<Item> mOnlineItems = new List<Item> ();

    public OfflineStoreSection OfflineStore;

    private GameCRMData mCrmData;

    /// <summary>
    /// Raw IAP JSON from the last refresh that parsed to a non-empty list; a matching buffer skips
    /// re-parsing.
    /// </summary>
    private String mCachedOnlineItemString;
    private IAPPromotion mIAPPromotionData;

    public event Action OnStoreInitialized;
    public event TimerUpdateDelegate OnStoreTimerUpdate;
    public event OfflineStoreUpdatedDelegate OnOfflineStoreUpdated;
    public event Action OnOnlineStoreUpdated;
    public event BlindBagTimerElapsedDelegate OnBlindBagTimerElapsed;
    public TimeSpan IAPPurchaseWaitTime { get; set; } = TimeSpan.FromSeconds(25f);

    /// <summary>
    /// Looked up from the current world on each access, so it is null when there is no world.
    /// </summary>
    public static StoreManagerComponent Instance
    {
        get { return GameApplication.Instance.World?.GetGlobalComponent<StoreManagerComponent>(); }
    }

    /// <summary>
    /// Returns a copy so callers can iterate while a CRM refresh swaps the list. A call off the
    /// executing thread only logs a warning and still returns.
    /// </summary>
    public List<Item> GetAvailableOnlineItems()
    {
        lock (mLockObject)
        {
            if (!GameApplication.Instance.Context.IsOnExecutingThread)
            {
                LogUtils.Warning("This function is getting called from a non-executing thread. Verify that this could be a thing.");
            }
            return new List<Item>(mOnlineItems);
        }
    }

    /// <summary>
    /// Returns the config's own dictionary, not a copy, or null when no config is cached for the
    /// type.
    /// </summary>
    public IReadOnlyDictionary<string, StoreOfflineItem> GetAvailableOfflineItems(StoreType type)
    {
        if (mStoreItems.TryGetValue(type, out var value))
        {
            return value.items;
        }
        return null;
    }

    /// <summary>
    /// Pairs the config's reset price with its currency, or null when the store's config has not
    /// been loaded.
    /// </summary>
    public Tuple<int, StoreCurrency> GetStoreRefreshCost(StoreType type)
    {
        if (mStoreItems.TryGetValue(type, out var config))
        {
            return new Tuple<int, StoreCurrency>(config.resetPrice, config.resetCurrencyType);
        }
        return null;
    }

    /// <summary>
    /// OnStoreInitialized fires only on a false-to-true change: setting true twice raises it once,
    /// and setting false raises nothing.
    /// </summary>
    public void SetStoreInitialized(bool initialized)
    {
        bool wasStoreInitialized = IsStoreInitialized;
        IsStoreInitialized = initialized;

        if (IsStoreInitialized && !wasStoreInitialized)
        {
            OnStoreInitialized?.Invoke();
        }
    }

    public string GetTitleByStoreType(StoreType type)
    {
        var storeData = Stores.FirstOrDefault(d => d.Type == type);
        return storeData?.Loc; // can be null
    }
    
    /// <summary>
    /// Null when either the store or the subcategory id is not found.
    /// </summary>
    public string GetSubCategoryTitleByStoreType(StoreType storeId, string subCategoryId)
    {
        var storeData = Stores.FirstOrDefault(d => d.Type == storeId);
        var storeSubCategoryData = storeData != null ? 
                                    storeData.SubCategory.FirstOrDefault(sub => sub.CategoryId == subCategoryId) : null;
        return storeSubCategoryData?.Loc; // can be null
    }

    /// <summary>
    /// Only the Gems store with a promotion end date can report time; every other case returns
    /// zero.
    /// </summary>
    public TimeSpan GetDealTimeRemaining(StoreType type)
    {
        //online promotion
        if (type == StoreType.Gems && mIAPPromotionData?.end_date != null)
        {
            // An item counts as promoted when its first billing method's price is below a non-zero
            // replaced price (for example 4.99 against 9.99), or its quantity is above a non-zero
            // replaced quantity. Each online item therefore needs at least one billing method.
            bool bContainsPromo = mOnlineItems.Count(item => ((item.billing_methods[0].replaced_price != 0 && item.billing_methods[0].price < item.billing_methods[0].replaced_price)
                                                              || (item.replaced_quantity != 0 && item.quantity > item.replaced_quantity))) > 0;
            if (bContainsPromo)
            {
                // .DateTime keeps the clock time as written in the string and drops its offset.
                // The difference against server time turns negative once the end has passed.
                DateTime promotionEndTime = DateTimeOffset.Parse(mIAPPromotionData.end_date).DateTime;
                DateTime currentTime = ServerTimeManager.GetInstance().GetCurrentTime();
                return promotionEndTime - currentTime;
            }
        }

        return TimeSpan.Zero;
    }

    /// <summary>
    /// Gems uses the same promotion test as GetDealTimeRemaining and is on sale only before the end
    /// date. Other stores are on sale when any slot not yet purchased is marked IsPromo.
    /// </summary>
    public bool IsStoreOnSale(StoreType type)
    {
        if (type == StoreType.Gems && mIAPPromotionData?.end_date != null)
        {
            bool bContainsPromo = mOnlineItems.Count(item => ((item.billing_methods[0].replaced_price != 0 && item.billing_methods[0].price < item.billing_methods[0].replaced_price)
                                                              || (item.replaced_quantity != 0 && item.quantity > item.replaced_quantity))) > 0;
            if (bContainsPromo)
            {
                DateTime promotionEndTime = DateTimeOffset.Parse(mIAPPromotionData.end_date).DateTime;
                DateTime currentTime = ServerTimeManager.GetInstance().GetCurrentTime();
                return currentTime < promotionEndTime;
            }
            else
            {
                return false;
            }
        }
        else
        {
            var offlineItems = GetAvailableOfflineItems(type);
            // False when no offline config is cached for the type.
            return offlineItems?.Any(i => !HasBeenPurchased(type, i.Key) && i.Value.IsPromo) ?? false;
        }
    }

    /// <summary>
    /// True only when the store is listed in Stores and the profile holds a time checker named
    /// after the store type.
    /// </summary>
    public bool IsStoreRefreshable(StoreType type)
    {
        var storeData = Stores.FirstOrDefault(d => d.Type == type);
        return storeData != null
               ? PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(storeData.Type.ToString()) != null
               : false;
    }

    public void StartFreeBlindBagTimer()
    {
        // The free blind bag cooldown uses a time checker keyed by the same string that
        // OnPurchaseTaskCompleted compares StoreId against.
        TimeChecker timeCheckerFreedBlindBag = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker("BlindBagRewards_Free");
        LogUtils.Assert(!timeCheckerFreedBlindBag.IsRunning(), "BlindBag cooldown timer is running but we are purchasing it again? shouldn't be possible");
        timeCheckerFreedBlindBag.Start();
        NotificationManager.Instance?.ResetFreeBlindBagNotification();

        // Removing before adding leaves exactly one handler from this method, however often the
        // timer is started.
        timeCheckerFreedBlindBag.ElapsedNotification -= OnFreeBlindBagCooldownElapsed;
        timeCheckerFreedBlindBag.ElapsedNotification += OnFreeBlindBagCooldownElapsed; //if the timer goes off, reset the thing, yo
    }

    private void OnFreeBlindBagCooldownElapsed(object sender, TimeChecker.ElapsedEventArgs args)
    {
        NotificationManager.Instance?.ResetFreeBlindBagNotification();
        OnBlindBagTimerElapsed?.Invoke();
    }

    /// <summary>
    /// Higher Priority comes first; stores with equal priority keep their order in Stores because
    /// LINQ ordering is stable.
    /// </summary>
    public IEnumerable<StoreType> GetStoreOrder() =>
		Stores
			.OrderByDescending(store => store.Priority)
			.Select(store => store.Type);

	/// <summary>
	/// Gives an empty list rather than null when the store or its subcategories are missing.
	/// </summary>
	public List<StoreSubCategoryData> GetSubCategoriesFor(StoreType type)
    {
	    var storeData = Stores.FirstOrDefault(d => d.Type == type);
	    return storeData?.SubCategory ?? new List<StoreSubCategoryData>();
    }

	/// <summary>
	/// Slots get into PurchasedItems through OnPurchaseTaskCompleted, and only when the server
	/// reports ConsumeSlot.
	/// </summary>
	public bool HasBeenPurchased(StoreType type, string slot)
	{
        if (PlayerProfile.Instance.StoreProfileData.Stores.TryGetValue(type, out var profileData))
        {
            return profileData.PurchasedItems.Contains(slot);
        }

        return false;
	}

    public StoreData GetStoreDataByType(StoreType type) => Stores.FirstOrDefault(store => store.Type == type);

    /// <summary>
    /// Sends the visit to the server only if the profile has no entry for the store or it is not
    /// yet marked visited. The request runs on the thread pool, and the profile edit is posted back
    /// to the world context, so the profile changes on the executing thread. The flag is set once
    /// the request returns, whatever the response says.
    /// </summary>
    public void SetStoreVisited(StoreType store)
    {
        Action setStore = () =>
        {
            Task.Run(async () =>
            {
                GVSVisitStoreResponse res = await (TorNetServerManager.Instance?.SendVisitStore(store));

                World.Context.Post((x) =>
                {
                    if (!PlayerProfile.Instance.StoreProfileData.Stores.ContainsKey(store))
                    {
                        PlayerProfile.Instance.StoreProfileData.Stores.Add(store, new StoreProfileData.StoreData());
                    }
                    PlayerProfile.Instance.StoreProfileData.Stores[store].Visited = true;
                }, null);
            });
        };

        if (PlayerProfile.Instance.StoreProfileData.Stores.TryGetValue(store, out var storeData))
        {
            if (!storeData.Visited)
            {
                setStore();
            }
        }
        else
        {
            setStore();            
        }
    }

    public bool GetStoreVisited(StoreType store)
    {
        if (PlayerProfile.Instance.StoreProfileData.Stores.TryGetValue(store, out var data))
        {
            return data.Visited;
        }

        return false;
    }

    public DateTime GetLastRefreshTime(StoreType store)
    {        
        var currentTime = ServerTimeManager.GetInstance().GetCurrentTime();
        // RegularRefreshTimes holds times of day per store, read as ascending slots.
        GameDatabase.Instance.RegularRefreshTimes.TryGetValue(store.ToString(), out var refreshTimes);
        if (refreshTimes?.Count > 0)
        {
            // Example with slots 04:00, 12:00, 20:00: at 13:30 index 2 is found, so slot 1 gives
            // today 12:00. At 02:00 index 0 wraps to slot 2 on yesterday's date, giving 20:00
            // yesterday. At 21:00 nothing is found (-1), so the code also wraps to slot 2, but on
            // today's date. Only whole hours are compared.
            int timeIndex = refreshTimes.FindIndex(t => t.Hours > currentTime.Hour);
            int refreshTimeIndex = timeIndex - 1 >= 0 ? timeIndex - 1 : refreshTimes.Count - 1;
            // Adds the slot's TimeSpan to midnight of today, or of yesterday when the first slot
            // is still ahead, giving the slot's wall-clock time.
            return currentTime.Date.AddDays(timeIndex == 0 ? -1 : 0) + refreshTimes[refreshTimeIndex];
        }

        // MinValue signals that the store has no refresh schedule.
        return DateTime.MinValue;
    }

    public override void OnPostStart()
	{
	    base.OnPostStart();

	    // Removing before adding keeps a single subscription if OnPostStart runs again; OnDestroy
	    // removes both handlers.
	    PlayerProfile.Instance.OnProfileLoadCompleteEvent -= OnProfileLoadComplete;
	    PlayerProfile.Instance.OnProfileLoadCompleteEvent += OnProfileLoadComplete;
	    
	    OizysManager.Instance.OnlineSystemManager.CrmConfigRefreshedObservers -= OnCrmConfigRefreshed;
	    OizysManager.Instance.OnlineSystemManager.CrmConfigRefreshedObservers += OnCrmConfigRefreshed;
	}

	/// <summary>
	/// Raises one update for every StoreType value, with zero remaining when a store has no time
	/// checker. Remaining time is measured against server time.
	/// </summary>
	public void UpdateUITimers()
	{
		foreach (StoreType storeType in Enum.GetValues(typeof(StoreType)))
		{
			var timeChecker = PlayerProfile.Instance.ProfileTimeCheckers.GetTimeChecker(storeType.ToString());
            OnStoreTimerUpdate?.Invoke(storeType, timeChecker?.GetRemainingTime(ServerTimeManager.GetInstance().GetCurrentTime()) ?? TimeSpan.Zero);
		}
	}

	public bool HaveStoreConfig(StoreType store)
	{
		// A cached config with an empty item list still counts as missing.
		return mStoreItems.ContainsKey(store) && mStoreItems[store].items.Count > 0;
	}

	/// <summary>
	/// The map is updated at once on the calling thread, but the event is posted to the world
	/// context when called from another thread, so handlers run on the executing thread.
	/// ClearStoreConfig raises its event on the calling thread.
	/// </summary>
	public void SetStoreConfig(StoreConfig storeConfig)
	{
	    mStoreItems[storeConfig.store] = storeConfig;
        if (!World.Context.IsOnExecutingThread)
        {
            World.Context.Post((x) =>
            {
                OnOfflineStoreUpdated?.Invoke(storeConfig.store, storeConfig.items);
            }, null);
        }
        else
        {
            OnOfflineStoreUpdated?.Invoke(storeConfig.store, storeConfig.items);
        }
	}

	public void ClearStoreConfig(StoreType store)
	{
		mStoreItems.Remove(store);
		OnOfflineStoreUpdated?.Invoke(store, null);
	}

	/// <summary>
	/// The force flag is passed to every request in the batch. While a batch is running, further
	/// calls do nothing.
	/// </summary>
	public void GetAllStoreConfigsAsync(bool force = false)
	{
		if (StoreInitializationTasks == null)
		{
			StoreInitializationTasks = new ConcurrentTaskGroup();

			// The tutorial store is fetched only while the store tutorial is incomplete.
			if (!TutorialManager.Instance.IsTutorialCompleted(TutorialType.Store))
			{
				StoreInitializationTasks.AddTask(async () =>
				{
					await TorNetServerManager.Instance.SendGetStoreConfig(StoreType.Tutorial, force);
				});
			}

			// Despite the name, these requests join the concurrent group like the tutorial
			// request.
			var sequentialStores = StoreTypeExtensions.AssociatedStores(StoreType.AllOffline);
			foreach (var store in sequentialStores)
			{
				StoreInitializationTasks.AddTask(async () =>
				{
					await TorNetServerManager.Instance.SendGetStoreConfig(store, force);
				});
			}

			// This step sets the property directly rather than through SetStoreInitialized, so
			// OnStoreInitialized is raised here even if the flag was already true. Clearing the
			// group lets a later call start a new batch.
			StoreInitializationTasks.CreateFork<SerialTaskGroup>().AddTaskMainThread(() =>
			{ 
				IsStoreInitialized = true;
				StoreInitializationTasks = null;
				OnStoreInitialized?.Invoke();
			} );

			StoreInitializationTasks.ExecuteTasks();
		}
	}

	/// <summary>
	/// Retries only when the server reports no changes, waiting and then doubling the delay; other
	/// failures end the attempt. From 1000 ms it waits 1, 2, 4, 8, 16, 32 and then 64 seconds. The
	/// call with 64000 does not retry because 64000 is not below 60000, so at most seven requests
	/// are sent.
	/// </summary>
	private async void GetNewStoreConfig(StoreType store, int delay, bool force)
	{
		GVSGetStoreConfigResponse res = await TorNetServerManager.Instance.SendGetStoreConfig(store, force);

		if (!res.IsSuccess)
		{
			switch (res.ResponseCode)
			{
				case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedNoChanges:
					//consume error by sending another req to get store
					await Task.Delay(delay);
					if (delay < 60000)
					{
						Task.Run(() =>
						{
							GetNewStoreConfig(store, delay * 2,force);
						}).FireAndForgetTask();
					}
					break;
			}
		}
	}

	/// <summary>
	/// For each store that has a time checker, a delayed update refreshes every store's UI timer.
	/// Elapsed starts a forced config refetch with a one-second backoff and reschedules the
	/// checker. Elapsed is assigned and so replaces any earlier handler, while DelayedUpdate is
	/// added with +=.
	/// </summary>
	private void OnProfileLoadComplete(object sender, EventArgs e)
	{
		if (sender is PlayerProfile profile)
		{
			var storeTypes = (StoreType[])Enum.GetValues(typeof(StoreType));
			foreach (StoreType store in storeTypes)
			{
				var storeTimer = profile.ProfileTimeCheckers.GetTimeChecker(store.ToString());
				if (storeTimer != null)
				{
					storeTimer.DelayedUpdate += (to, args) =>
					{
						Instance.UpdateUITimers();
					};

					storeTimer.Elapsed = (context, executionCount) =>
					{
						Task.Run(() =>
						{
							GetNewStoreConfig(store, 1000, true);
						}).FireAndForgetTask();

						context.Reschedule();
					};
				}
			}

			var blindBagFreeTimer = profile.ProfileTimeCheckers.GetTimeChecker("BlindBagRewards_Free");
			blindBagFreeTimer.ElapsedNotification += OnFreeBlindBagCooldownElapsed;
		}
		
        // These two calls run even when the sender is not a PlayerProfile.
        NotificationManager.Instance?.ResetFreeBlindBagNotification();
		GetAllStoreConfigsAsync();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		OizysManager.Instance.OnlineSystemManager.CrmConfigRefreshedObservers -= OnCrmConfigRefreshed;
		PlayerProfile.Instance.OnProfileLoadCompleteEvent -= OnProfileLoadComplete;
	}

	/// <summary>
	/// Reads the raw IAP JSON and re-parses only when it differs from the cached string. An empty
	/// parse keeps the old items and leaves the cache unchanged, so the same string is parsed again
	/// on the next refresh.
	/// </summary>
	private void OnCrmConfigRefreshed(object sender, EventArgs e)
	{
		string newBuffer = GetOnlineItemsJSON();
		bool iapUpdated = false;
		if (newBuffer != mCachedOnlineItemString)
		{
			List<Item> items = ParseOnlineItems(newBuffer);
            if (items.Count > 0)
            {
                lock (mLockObject)
				{
					mOnlineItems = items;
					mCachedOnlineItemString = newBuffer;
                    // The promotion is parsed from the same buffer inside the lock, so items and
                    // promotion always come from one refresh.
                    mIAPPromotionData = ParseIAPPromotion(newBuffer);
					iapUpdated = true;
				}
            }
            else
            {
                LogUtils.Info($"Parsed an Empty online items from {newBuffer}");
            }
		}
        else
        {
            LogUtils.Info($"No change in online cache {newBuffer}");
        }

		// OnOnlineStoreUpdated is raised only after the CRM sections have been refetched and only
		// if the items changed, so listeners see the new items together with the new CRM data.
		Func<Task> refreshCrmConfig = async () =>
		{
			await GetCrmConfig();

			if (iapUpdated)
			{
				OnOnlineStoreUpdated?.Invoke();
			}
		};
		refreshCrmConfig().FireAndForgetTask();
	}

	/// <summary>
	/// Fetches the "game" and "offline_store" CRM sections concurrently. Each keeps its previous
	/// value when the request fails, deserializes to null or throws during conversion.
	/// </summary>
	private async Task<bool> GetCrmConfig()
	{
		ConcurrentTaskGroup crmTasks = new ConcurrentTaskGroup();

	    crmTasks.AddTask(async () =>
	    {
		    CrmConfigResponse resp = await OizysManager.GetSystem<CRMSystem>().GetCrmConfigAsync("game");

		    if (resp.success)
		    {
                JObject jsonCrm = JObject.Parse(resp.responseString);
		        try
		        {
			        GameCRMData data = jsonCrm.ToObject<GameCRMData>();
			        if (data != null)
                        mCrmData = data;
                }
		        catch (Exception e)
		        {
			        LogUtils.Error($"[Error] GetCrmConfig -> {e.Message}.");
			        return;
		        }
            }
        });

	    crmTasks.AddTask(async () =>
	    {
		    CrmConfigResponse resp = await OizysManager.GetSystem<CRMSystem>().GetCrmConfigAsync("offline_store");

		    if (resp.success)
		    {
			    JObject jsonCrm = JObject.Parse(resp.responseString);
			    try
			    {
				    OfflineStoreSection data = jsonCrm.ToObject<OfflineStoreSection>();
				    if (data != null)
					    OfflineStore = data;
			    }
			    catch (Exception e)
			    {
				    LogUtils.Error($"[Error] GetCrmConfig -> {e.Message}.");
				    return;
			    }
		    }
	    });

        await crmTasks.ExecuteTasks();

	    // True whenever mCrmData is set, including from an earlier call when both fetches here
	    // failed.
	    return mCrmData != null;
	}

	private string GetOnlineItemsJSON()
	{
		// The data size is queried first so the buffer's capacity matches what GetIAPData fills.
		int itemDataSize = OizysManager.GetSystem<IAPSystem>().ComputeAndGetIAPDataSize();
		StringBuilder itemData_SB = new StringBuilder(itemDataSize);
		int resultCode = OizysManager.GetSystem<IAPSystem>().GetIAPData(itemData_SB, (uint)itemDataSize);
        return itemData_SB.ToString();
    }

    /// <summary>
    /// Returns the promotion only when the JSON also contains an items list; otherwise null.
    /// </summary>
    private IAPPromotion ParseIAPPromotion(String oiSB)
    {
	    ItemsData itemsData = ItemsData.CreateFromJSON(oiSB.ToString());
	    if (itemsData?.items != null)
	        return itemsData.promotion;
        return null;
	}

    /// <summary>
    /// Returns an empty list when the JSON has no items, which OnCrmConfigRefreshed treats as
    /// nothing to update.
    /// </summary>
    private List<Item> ParseOnlineItems(String oiSB)
	{
		List<Item> items = new List<Item>();

	    ItemsData itemsData = ItemsData.CreateFromJSON(oiSB.ToString());
	    if (itemsData?.items != null)

	        items.AddRange(itemsData.items);

        return items;
    }

	/// <summary>
	/// The server validates the store id, slot, items, currency and price. The local profile is
	/// updated before the response is returned, so the caller sees the new state.
	/// </summary>
	public async Task<GVSPurchaseItemResponse> TryPurchaseOfflineItem(StoreType store, string slot, StoreOfflineItem item)
	{
		GVSPurchaseItemResponse res = await TorNetServerManager.Instance.SendPurchaseItem(store, item.StoreId, slot, item.Items, item.Currency, item.Price);

		OnPurchaseTaskCompleted(store, slot, item, res);
		return res;
	}

	/// <summary>
	/// On success the awarded items are granted and the slot is marked only when the server says
	/// ConsumeSlot. Currency is then deducted locally, followed by tracking and achievements. A
	/// null profile skips all of this. On failure, each known code is logged;
	/// StoreSeedNotInitialized and unlisted codes are ignored.
	/// </summary>
	private void OnPurchaseTaskCompleted(StoreType store, string slot, StoreOfflineItem item, GVSPurchaseItemResponse response)
	{
		if (response.IsSuccess)
		{
			PlayerProfile profile = PlayerProfile.Instance;
			if (profile != null)
			{
				// An item counts as a blind bag when its StoreId is a key in the gacha box table;
				// this picks the income source, the tracked quantity and the extra statistics.
				bool isBlindbag = GameDatabase.Instance.GachaBoxes.ContainsKey(item.StoreId);

				RewardUtils.TryGiveRewards(response.ItemsAwarded.Select(v => new GachaReward(v.Key, v.Value)).ToList(),
					isBlindbag ? TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_LOTTERY_GACHA : TRACKING_INCOME_SOURCE.TRACKING_INCOME_SOURCE_SHOP_PURCHASE,
					(TRACKING_ITEM_NAME)TrackingEventHelper.GetInternalItemID(item.StoreId));

                // Buying the free blind bag starts its cooldown, and StartFreeBlindBagTimer
                // asserts the timer is not already running.
                if (item.StoreId == "BlindBagRewards_Free")
                {
	                StartFreeBlindBagTimer();
                }

				// The store entry is created first so the slot can be recorded on a store the
				// profile has not seen before.
				if (!profile.StoreProfileData.Stores.ContainsKey(store))
				{
					profile.StoreProfileData.Stores.Add(store, new StoreProfileData.StoreData());
				}

				if (response.ConsumeSlot)
				{
					profile.StoreProfileData.Stores[store].PurchasedItems.Add(slot);
				}

				int spentAmount = 0;
				// Hard currency goes through SpendHardCurrency, whose return is reported as the
				// spent amount. Any other currency is reduced by adding the negated price, for
				// example 50 becomes AddItem(currency, -50), and the spent amount stays 0.
				if (item.Currency.ToString() == "HardCurrency")
				{
					spentAmount = profile.InventoryData.SpendHardCurrency(item.Price);
				}
				else
				{
					profile.InventoryData.AddItem(item.Currency.ToString(), -(long)item.Price);
				}

				TrackingEventHelper.CreateCurrencySpentEvent(
					TrackingEventHelper.ResolveCurrencyId(item.Currency.ToString()),
					item.Price,
					TrackingEventHelper.GetInternalItemID(item.StoreId),
					0,
					isBlindbag ? item.Quantity : response.ItemsAwarded.FirstOrDefault().Value
					,
					TRACKING_SCREEN.TRACKING_SCREEN_SHOP,
					TRACKING_SPEND_ACTION.TRACKING_SPEND_ACTION_SHOP_PURCHASE,
					spentAmount);

		        if (isBlindbag)
		        {
			        PlayerProfile.Instance.ProfileStatistics.IncrementBlindBagsOpened();
                    AchievementManager.Instance.UpdateAchievements(ActivitySubType.OpenGacha, 1);
                }
                
		        // Every successful purchase counts toward the Purchase achievement with the item's
		        // StoreId.
		        AchievementManager.Instance.UpdateAchievements(ActivitySubType.Purchase, 1,new List<string>(){item.StoreId});
		    }
        }
        else
        {
	        switch (response.ResponseCode)
	        {
		        case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedStoreDoesntExist:
			        LogUtils.Error($"[OnPurchaseTaskCompleted]: Store doesn't exist {store.ToString()}!");
			        break;
		        case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedSlotDoesntExist:
			        LogUtils.Error($"[OnPurchaseTaskCompleted]: Slot id doesn't exist for item {item.StoreId} in slot {slot}!");
			        break;
		        case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedSlotAlreadyPurchased:
			        LogUtils.Error($"[OnPurchaseTaskCompleted]: Slot already marked as purchased for item {item.StoreId}!");
			        break;
		        case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedItemPurchaseRequestMismatch:
                    LogUtils.Error($"[OnPurchaseTaskCompleted]: There was a mismatch between purchase items rewards, price, currencyType, or slotId ({item.Items},{slot}) with server validation for {item.StoreId}.!");
			        break;
		        case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedItemPurchaseNotEnoughCurrency:
                    LogUtils.Error($"[OnPurchaseTaskCompleted]: Not enough {item.Currency} to purchase item {item.StoreId}. Have {PlayerProfile.Instance.InventoryData.ItemCount(item.Currency.ToString())}, need {item.Price}");
			        break;
		        case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedItemPurchaseFailedToConsumeCurrency:
                    LogUtils.Error($"[OnPurchaseTaskCompleted]: Failed to consume currency while trying to purchase item {item.StoreId}!");
			        break;
		        case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedItemPurchaseFailedToOpenGacahabox:
			        LogUtils.Error($"[OnPurchaseTaskCompleted]: Could not open Gachabox from Gacha for item {item.StoreId}!");
			        break;
                case TorNetServerManager.ResponseCodes.CooldownTimerAlreadyStarted:
	                LogUtils.Error($"[OnPurchaseTaskCompleted]: Cooldown Timer Already Started for {item.StoreId}!");
	                break;
                case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedItemPurchaseFailedToGetLootFromTable:
	                LogUtils.Error($"[OnPurchaseTaskCompleted]: Could not get Loot from Table for item {item.StoreId}!");
                    break;
                case TorNetServerManager.ResponseCodes.GameVerificationSystemFailedStoreSeedNotInitialized:
	                break;
            }
        }
	}

	/// <summary>
	/// The callback, when given, is attached to the popup's confirm event before the popup is
	/// queued for display.
	/// </summary>
	public static void ShowGachaOddsInfo(int cost, string storeId, Action callback)
	{
        GachaOddsInfoPopupController info = new GachaOddsInfoPopupController(cost, storeId);
        if (callback != null)
        {
            info.OnConfirm += callback;
        }
        info.PushQueued();
    }
}
}
