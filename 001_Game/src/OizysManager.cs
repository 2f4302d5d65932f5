/*
 * Creates and drives the online system manager for the game. On create it registers native
 * callbacks for reading streaming assets, install and temp folders, logging, Manhattan settings
 * and server config. It then builds the manager from the configured JSON asset and initializes its
 * systems and default popup layouts. The bridge is initialized only after a disk space check
 * passes. Completion sources expose Gaia init, auth, bridge init and social init as tasks. Update,
 * driven each frame by OizysUpdater, pumps the manager and runs a "goto" redirect deferred from a
 * closed CRM popup, and ProcessRedirect routes "type:data" strings to a browser, customer care or
 * a game state.
 */
using System;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using lannelia;
using Game;
using Game.Components.UI;
using Game.Components.UI.Popups;
using Newtonsoft.Json.Linq;
using UserInterface;
using Debug = System.Diagnostics.Debug;
using Object = System.Object;
using Common;

[Component("Config/OizysManager", false)]
public class OizysManager : Component
{
    /// <summary>
    /// Singleton that stores the oizysmanager inside the game definition.
    /// </summary>
    public static OizysManager Instance
    {
        get
        {
            // Fetched from the game definition's components on every access and never cached.
            return GameApplication.Instance.GameDefinition.GetComponent<OizysManager>();
        }
    }

    /// <summary>
    /// This is a helper to retrieve a system, however it is recommended to store a reference to whichever system is being used and just
    /// call the method on the instance.
    /// This method should be used for a one time transaction (i.e. pass in the type)
    /// /// e.x. OizysManager.GetSystem<GaiaSystem>().GetKeyValue(TestConfig.key) ///
    /// </summary>
    /// <typeparam name="T">generic to whichever system will be retrieved.</typeparam>
    /// Retrieved system
    public static T GetSystem<T>() where T : OnlineSystem
    {
        // Yields null when there is no manager component or its OnlineSystemManager has not been
        // created yet.
        return Instance?.GetSystemInternal<T>();
    }

    //temporary solution after the Async Gaia Requests we have to watch the Gaia Init to get over the current hybrid callback/Task system until
    //we change each component to use only the Task system by default

    public Task<lannelia.GaiaSystem.ResponseCode> GaiaInitTask { get { return gaiaTaskCompletion.Task; } }
    /// <summary>
    /// Completed by OnGaiaInit through TrySetResult, so only the first Gaia init response sets the
    /// result.
    /// </summary>
    private TaskCompletionSource<lannelia.GaiaSystem.ResponseCode> gaiaTaskCompletion = new TaskCompletionSource<lannelia.GaiaSystem.ResponseCode>();
    public Task<lannelia.GaiaSystem.ResponseCode> AuthCompleteTask { get { return authTanksCompletion.Task; } }
    /// <summary>
    /// Completed by OnAuthComplete with the response code whether auth succeeded or failed.
    /// </summary>
    private TaskCompletionSource<lannelia.GaiaSystem.ResponseCode> authTanksCompletion = new TaskCompletionSource<lannelia.GaiaSystem.ResponseCode>();

    /// <summary>
    /// Instance within the OizysManager to access many functionalities.
    /// /// e.x. OizysManager.OnlineSysMgr.GetSystem<PopupsSystem>().SetDefaultLayout(...) ///
    /// //e.x. OizysManager.OnlineSysMgr.GetSystem<AnalyticsSystem>().AddEvent(...) ///
    /// </summary>
    public OnlineSystemManager OnlineSystemManager { get; private set; }

    /// <summary>
    /// Completed in Update on the first frame the bridge reports INITIALIZED.
    /// </summary>
    public Task OnlineSystemInitTask { get { return m_OnlineSystemInitCompletionSource.Task; } }

    /// <summary>
    /// Returns whether the OnlineSystemManager has been succesfully initialized.
    /// </summary>
    public bool IsInitialized { get { return OnlineSystemManager.GetStatus() == (int)lannelia.OnlineSystemManager.BridgeStatus.INITIALIZED; } }

    /// <summary>
    /// Name of the Oizys configuration file.
    /// </summary>
    public string OizysConfig { get; set; }

    /// <summary>
    /// Reads the whole asset into a new array and returns null when the file is missing, unreadable
    /// or empty. OnCreate uses it to load the OizysConfig bytes.
    /// </summary>
    public byte[] ProcessJsonFile(string fileName)
    {
        if (GlfStream.Exists(fileName))
        {
            using (var stream = AssetStream.OpenRead(fileName))
            {
                if (stream.CanRead && stream.Length > 0)
                {
                    byte[] res = new byte[stream.Length];
                    stream.Read(res, 0, (int)stream.Length);
                    stream.Close();
                    return res;
                }
            }
        }
        return null;
    }

	[MonoPInvokeCallback(typeof(OnlineSystemManager.CB_ReadStreamingAsset))]
	private static IntPtr ReadStreamingAssetCB(string fileName, IntPtr retSize)
	{
		IntPtr retPtr = IntPtr.Zero;
		OnlineSystemManager.ByteArrayWrapper ptrWrapper = null;
		fileName = "Config/" + fileName;
		if (GlfStream.Exists(fileName))
		{
			using (var stream = AssetStream.OpenRead(fileName))
			{
				if (stream.CanRead && stream.Length > 0)
				{
					byte[] res = new byte[stream.Length];
					stream.Read(res, 0, (int)stream.Length);
					ptrWrapper = new OnlineSystemManager.ByteArrayWrapper(res);
					retPtr = ptrWrapper.Ptr;
					System.Runtime.InteropServices.Marshal.WriteInt32(retSize, res.Length);
					stream.Close();
				}
			}
		}
		return retPtr;
	}

    private T GetSystemInternal<T>() where T : lannelia.OnlineSystem
    {
        return OnlineSystemManager?.GetSystem<T>();
    }

    /// <summary>
    /// Set when a CRM popup reports CLOSED and cleared by Update after the cached redirect is
    /// processed.
    /// </summary>
    private bool triggerRedirectNextUpdate = false;
    /// <summary>
    /// Static, so the custom logger is enabled by the first instance created in the process and not
    /// by any later one.
    /// </summary>
    static private bool firstRun = true;
    /// <summary>
    /// Pushed on the UI popup stack while a CRM popup is shown and popped or queued for popping
    /// when it closes.
    /// </summary>
    readonly PopupController m_CRMOverlayPopup = new EmptyPopupController();

    TaskCompletionSource<object> m_OnlineSystemInitCompletionSource = new TaskCompletionSource<object>();
    /// <summary>
    /// Resolved once by StartSocialInit; later calls return its stored result.
    /// </summary>
    TaskCompletionSource<bool> m_SocialSystemInitCompletionSource = new TaskCompletionSource<bool>();

    /// <summary>
    /// Holds the goto redirect seen while a CRM popup is closing; it is run on the next Update
    /// after the CLOSED state.
    /// </summary>
    private string cachedRedirect;
    /// <summary>
    /// Reflects the outcome of the latest CheckFreeSpace call.
    /// </summary>
    public bool isNoFreeSpacePopupShown = false;

    [MonoPInvokeCallback(typeof(lannelia.ManhattanSystem.ReturnStringSignature))]
    private static string GetSavePath()
        {
        return GlfStream.SavePath;
    }

    [MonoPInvokeCallback(typeof(lannelia.ManhattanSystem.ReturnStringSignature))]
    private static string GetCachePathPath()
    {
        return GlfStream.CachePath;
    }

    public lannelia.CreationSettings CreationSettings
    {
        get
        {
            return OnlineSystemManager.GetCreationSettings();
        }
    }
    /// <summary>
    /// The static callbacks are registered before the OnlineSystemManager is constructed from the
    /// config bytes. Init then wires systems and observers, and the bridge is initialized only once
    /// the free-space check passes.
    /// </summary>
    protected override void OnCreate()
    {
		OnlineSystemManager.RegisterReadStreamingAssetCallback(ReadStreamingAssetCB);
		ManhattanSystem.SetGetInstallFolderCallback(GetSavePath);
        ManhattanSystem.SetGetTempFolderCallback(GetCachePathPath);
        byte[] jsonFile = ProcessJsonFile(OizysConfig);
        OnlineSystemManager = new OnlineSystemManager(jsonFile);

        // Shared static flag; see firstRun.
        if (firstRun)
        {
            OnlineSystemManager.EnableCustomLogger(LogCallback);
            firstRun = false;
        }

        OnlineSystemManager.RegisterManhattanPopulateSettingsCallback(PopulateManhattanSettingsCallback);
        OnlineSystemManager.RegisterGetConfigFromServerFunc(GetConfigFromServer);
        Init();

        Action onHasEnoughSpace = () => { OnlineSystemManager.InitializeBridge(); };
        // Decimal megabytes: 40 * 1,000,000 = 40,000,000 bytes.
        ulong spaceRequiredMb = 40;
        CheckFreeSpace(onHasEnoughSpace, spaceRequiredMb * 1000000);    
    }

    /// <summary>
    /// Runs the action only when available space strictly exceeds the requirement. Otherwise it
    /// shows a popup whose confirm and close both run this check again, repeating until there is
    /// enough space. With 40,000,000 bytes required, 39,999,999 available shows the popup.
    /// </summary>
    public void CheckFreeSpace(Action OnHasEnoughSpace, ulong spaceRequired)
    {
        if (PlatformInfo.GetDiskSpaceInfo().Available > spaceRequired)
        {
            OnHasEnoughSpace();
            isNoFreeSpacePopupShown = false;
        }
        else
        {
            SpawnNoFreeSpacePopup(OnHasEnoughSpace, spaceRequired);
            isNoFreeSpacePopupShown = true;
        }
    }

    private void SpawnNoFreeSpacePopup(Action OnHasEnoughSpace, ulong spaceRequired)
    {
        Action checkFreeSpaceAgain = () => { CheckFreeSpace(OnHasEnoughSpace, spaceRequired); };
        // OverlayClosable is false, so the popup is closed only through its own confirm or close.
        NotificationPopupController popup = new NotificationPopupController(UILayer.OverTutorial) { OverlayClosable = false };

        Action popupSets = () =>
        {
            popup.SetTitle(Game.Localization.ENTRY.STORAGE_TITLE);
            // Integer division gives whole megabytes: 40,000,000 shows as 40.
            popup.SetDescription(Game.Localization.ENTRY.STORAGE_TEXT, spaceRequired/1000000);
            popup.SetButtonText(Game.Localization.ENTRY.BUTTON_OK);
        };

        popup.OnConfirm += checkFreeSpaceAgain;
        popup.OnClose += checkFreeSpaceAgain;
        popup.OnPush += popupSets;

        // Before the popup manager exists, the popup is queued for it rather than pushed.
        if (UIPopupManager.Instance == null)
        {
            UIPopupManager.QueuePopupBeforeCreated(popup);
        }
        else
        {
            popup.PushOnTop();
        }
    }

    void Init()
    {
        OnlineSystemManager.Init();

        OnlineSystemManager.TriggerPointcutObservers += OnPointcutTriggered;
        OnlineSystemManager.PopupsObservers += OnlineSystemManager_PopupsObservers;

        // Uses the data path relative to the working directory when that file exists there, else
        // the same path three directories up.
        GetSystemInternal<IAPSystem>().SetIAPFakeDataPath(
            File.Exists("Data/Config/FakeIOSBillingData_CRM.json") ? 
            "Data/Config/FakeIOSBillingData_CRM.json" : 
            "../../../Data/Config/FakeIOSBillingData_CRM.json");

        // Edges are fractions of the screen: 0.1 to 0.9 on each axis leaves a 10% margin on every
        // side, with no extra offsets.
        JObject message = new JObject();
        message["left"] = 0.1f;
        message["right"] = 0.9f;
        message["top"] = 0.1f;
        message["bottom"] = 0.9f;
        message["leftOffset"] = 0.0f;
        message["rightOffset"] = 0.0f;
        message["topOffset"] = 0.0f;
        message["bottomOffset"] = 0.0f;
        message["aspectRatio"] = 1.5079f;
        message["keepAspectRatioWidth"] = false;
        message["keepAspectRatioHeight"] = true;

        GetSystemInternal<PopupsSystem>().SetDefaultLayout(message.ToString());

        // The animated layout does not hold the aspect ratio by height.
        message["keepAspectRatioHeight"] = false;

        GetSystemInternal<PopupsSystem>().SetDefaultAnimatedLayout(message.ToString());

        OnlineSystemManager.RegisterCallbacks();

        OnlineSystemManager.SetApplicationDataPath(GameApplication.Instance.DataPath);
        OnlineSystemManager.SetApplicationCachePath(GetCachePathPath());

        OnlineSystemManager.GaiaInitObservers += OnGaiaInit;
        OnlineSystemManager.AuthObservers += OnAuthComplete;

        GetSystemInternal<OnlineLibsUtilsSystem>().EnableLogging();
    }

    /// <summary>
    /// Acts only when args.Result is true. A popup action launches a CRM popup from the pointcut's
    /// JSON, and a secured gift asks the server to check pending transactions without awaiting it.
    /// Other action types are ignored.
    /// </summary>
    private void OnPointcutTriggered(object sender, GaiaSystem.TriggerPointcutArgs args)
    {
        if (args.Result)
        {
            switch (args.ActionType)
            {
                case CRMSystem.ActionType.CRM_ACTION_POPUP:
                    GetSystemInternal<CRMSystem>().LaunchPopUp(args.JsonData);
                    break;
                case CRMSystem.ActionType.CRM_ACTION_GIFT_SECURED:
                    MoreAsync.FireAndForgetTask(TorNetServerManager.Instance.SendCheckPendingTransactions());
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// On CLOSED it fires the "close_popup" pointcut with an empty JSON object, pops the overlay
    /// entry if it is topmost or else queues its pop, and flags the deferred redirect for the next
    /// Update. On SHOWN it pushes the overlay entry. On REDIRECT it caches only "goto" messages,
    /// whole, so "goto:Shop_General" later reaches ProcessRedirect unchanged.
    /// </summary>
    private void OnlineSystemManager_PopupsObservers(object sender, string redirectMsg, bool isAnimated, PopupsSystem.PopupState state)
    {
        UIPopupManager uiPopupManager = UIPopupManager.Instance;

        if (state == PopupsSystem.PopupState.CLOSED)
        {
            JObject data = new JObject();
            GetSystemInternal<CRMSystem>().TriggerPointcut("close_popup", data.ToString());

            if (!uiPopupManager.PopIfTopmost(m_CRMOverlayPopup, true))
            {
                uiPopupManager.QueueForPop(m_CRMOverlayPopup, true);
            }

            triggerRedirectNextUpdate = true;
        }
        else if (state == PopupsSystem.PopupState.SHOWN)
        {
            uiPopupManager.PushOnTop(m_CRMOverlayPopup);
        }
        else if (state == PopupsSystem.PopupState.REDIRECT)
        {
            // Splitting into at most two parts keeps any later colons in the data: "goto:a:b"
            // gives "goto" and "a:b".
            string[] split = redirectMsg.Split(":".ToCharArray(), 2);
            string type = split[0];

            switch(type)
            {
                case "goto": cachedRedirect = redirectMsg; break;
            }
        }
    }

    public void ProcessRedirect(string redirectMsg)
    {
        // Update passes the cleared cache here, and the empty string returns at once.
        if (String.IsNullOrEmpty(redirectMsg)) return;
        
        string[] split = redirectMsg.Split(":".ToCharArray(), 2);
        string type = split[0];
        string data = String.Empty;

        if (split.Length > 1)
        {
            data = split[1];
        }

        // "exit" does nothing, "browser" opens its data as a URL, and "goto" hands its data to
        // RedirectionHandler. Any other type opens the whole message as a URL.
        switch(type)
        {
            case "exit":
                break;
            case "browser":
                GetSystemInternal<IGBSystem>().IGBOpenURL(data);
                break;
            case "goto":
                RedirectionHandler(data);
                break;

            default:
                GetSystemInternal<IGBSystem>().IGBOpenURL(redirectMsg);
                break;
        }
    }

    private void RedirectionHandler(string redirect)
    {
        // Splits at the first underscore into screen and section, so "Campaign_Daily" gives
        // "Campaign" and "Daily". A screen name not listed below does nothing.
        string[] split = redirect.Split("_".ToCharArray(), 2);
        string redirectScreen = split[0];
        string redirectSection = String.Empty;

        if (split.Length > 1)
        {
            redirectSection = split[1];
        }

        GameStateManager gsm = GameStateManager.Instance;

        switch (redirectScreen)
        {
            // Main Menu
            case "MainMenu":
                // Pops back to the town square state instead of pushing a new state.
                gsm.PopUntilState<GSTownSquare>();
                break;
            // Sets
            case "Sets":
                gsm.GoToState<GSSetDioramaMode>(new GSSetDioramaMode(ThemeID.None));
                break;
            // Training
            case "Training":
                gsm.GoToState<GSChallengeSelection>(new GSChallengeSelection());
                break;
            // Events
            case "Events":
                gsm.GoToState<GSEventSelection>(new GSEventSelection());
                break;
            // Arena
            case "Arena":
                gsm.GoToState<GSPvpSelection>(new GSPvpSelection());
                break;
            // Guild
            case "Guild":
                gsm.GoToState<GSGuild>(new GSGuild());
                break;
            // Settings
            case "Settings":
                gsm.GoToState<GSSettings>(new GSSettings());
                break;
            // Daily Missions
            case "Quests":
                gsm.GoToState<GSSettings>(new GSSettings());
                break;
            // Calendar/Dailies
            case "Campaign":
                GSActivities campaignState = new GSActivities();
                
                gsm.GoToState<GSActivities>(campaignState);
                
                switch (redirectSection)
                {
                    case "Daily":
                        // The section picks the activities screen; any other section leaves the
                        // state as created.
                        campaignState.GotoScreen(ActivitiesMenuController.Screen.Dailies);
                        break;
                    case "Calendar":
                        campaignState.GotoScreen(ActivitiesMenuController.Screen.Calendar);
                        break;
                }
                break;   
            // Shop
            case "Shop":
                StoreType storeType;
                // Parsing is case-sensitive, and a failed parse leaves storeType at the enum's
                // zero value. Only None is then remapped to General.
                Enum.TryParse(redirectSection, false, out storeType);

                if(storeType == StoreType.None) storeType = StoreType.General;

                GSStore storeState = new GSStore();
                
                // GotoCategory is called on the state that GoToState returns.
                gsm.GoToState<GSStore>(storeState).GotoCategory(storeType);

                break;

            // Minifig
            case "Minifigs":
                gsm.GoToState<GSMinifigCollection>(new GSMinifigCollection());
            break;

            // Inbox
            case "Inbox":
                gsm.GoToState<GSInbox>(new GSInbox());
            break;
            
            // Email Support
            case "CustomerCare":
                // The null-conditional skips the call when no IGB system is available.
                GetSystemInternal<IGBSystem>( )?.ShowCustomerCare();
                break;
            // Rate Us / Feedback
            case "RateUs":
            {
                // "Rating" does nothing; "Feedback" fires the "enter_section" pointcut with
                // section "Trigger_RateUs".
                switch (redirectSection)
                {
                    case "Rating":
                        
                        break;
                    case "Feedback":
                        JObject jsonDataEvent = new JObject();
                        jsonDataEvent["section"] = "Trigger_RateUs";
                        GetSystem<CRMSystem>().TriggerPointcut("enter_section", jsonDataEvent.ToString());
                        
                        break;
                }
            }
            break;
        }
    }

    public string GetConfigFromServer()
    {
        return "replace this with something that actually accessess the server";
    }

    string mAlias;
    /// <summary>
    /// Returns the cached alias unless it is empty or force is set. A successful request replaces
    /// it with the response's "alias" field. A failed request keeps the previous value, which may
    /// still be null or empty.
    /// </summary>
    public async Task<string> AsyncGetAlias(bool force = false)
    {
        if (String.IsNullOrEmpty(mAlias) || force)
        {
            var resp = await GetSystemInternal<GaiaSystem>().AddAliasAsync();
            if (resp.ResponseCode == lannelia.GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL)
            {
                var aliasObj = Newtonsoft.Json.Linq.JObject.Parse(resp.GetResponseStr());
                mAlias = aliasObj.GetValue("alias").ToString();
            }
        }

        return mAlias;
    }

    /// <summary>
    /// Matches case-sensitive substrings of the loaded GPU profile name in order, so a name
    /// containing both "Low" and "Medium" gets LOW. Any name containing neither gets HIGH.
    /// </summary>
    public void PopulateManhattanSettingsCallback(ManhattanInitSettings settings)
    {
        string qualityProfile = GetSystemInternal<GameOptionsSystem>().GetLoadedProfileName("GPU");

        if (qualityProfile.Contains("Low"))
        {
            settings.ThreadPoolConfiguration = ManhattanInitSettings.DeviceQualityConfig.LOW;
            settings.DecompressionConfiguration = ManhattanInitSettings.DeviceQualityConfig.LOW;
        }
        else if (qualityProfile.Contains("Medium"))
        {
            settings.ThreadPoolConfiguration = ManhattanInitSettings.DeviceQualityConfig.MEDIUM;
            settings.DecompressionConfiguration = ManhattanInitSettings.DeviceQualityConfig.MEDIUM;
        }
        else
        {
            settings.ThreadPoolConfiguration = ManhattanInitSettings.DeviceQualityConfig.HIGH;
            settings.DecompressionConfiguration = ManhattanInitSettings.DeviceQualityConfig.HIGH;
        }
    }

    /// <summary>
    /// A failure is only logged; the task still completes with the code, so awaiting code must
    /// check it.
    /// </summary>
    private void OnGaiaInit(object sender, GaiaSystem.GaiaRequestArgs args)
    {
        if (args.Response.ResponseCode != GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL)
        {
            LogUtils.Warning(string.Format("Gaia init failed with code: {0}", args.Response.ResponseCode));
        }

        gaiaTaskCompletion.TrySetResult(args.Response.ResponseCode);
    }

    /// <summary>
    /// Success is tracked as a server connect event, and the task completes with the response code
    /// in every case.
    /// </summary>
    private void OnAuthComplete(object sender, GaiaSystem.AuthArgs args)
    {
        if (args.Response.ResponseCode == GaiaSystem.ResponseCode.OPERATION_SUCCESSFULL)
        {
            TrackingEventHelper.CreateServerConnectEvent(TRACKING_TARGET_SERVER.TRACKING_TARGET_SERVER_JANUS, TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_SUCCESS);
        }
        else
        {
            LogUtils.Warning(string.Format("Auth failed with code: {0}, message: {1}", args.Response.ResponseCode, args.BannedMsg));

            // Only REQUEST_FORBIDDEN is tracked as blocked; other failures are logged only.
            if (args.Response.ResponseCode == GaiaSystem.ResponseCode.REQUEST_FORBIDDEN)
            {
                TrackingEventHelper.CreateServerConnectEvent(TRACKING_TARGET_SERVER.TRACKING_TARGET_SERVER_JANUS, TRACKING_INTERACTION_RESULT.TRACKING_INTERACTION_RESULT_BLOCKED);
            }
        }
        
        authTanksCompletion.TrySetResult(args.Response.ResponseCode);
    }

    /// <summary>
    /// Runs only while the task is unresolved. Social networks are initialized only when the COPPA
    /// info is accepted and the player is not age-restricted; otherwise the result is false. An
    /// error is logged only when the COPPA call itself failed. Reading Result afterwards does not
    /// block, because the task is already resolved.
    /// </summary>
    public async Task<bool> StartSocialInit()
    {
        if (!m_SocialSystemInitCompletionSource.Task.IsCompleted)
        {
            OnlineFrameworkSystem.PrivacyErrorCodes response = await GetSystemInternal<OnlineFrameworkSystem>()
            .SetCoppaInfoAsync((uint)PlayerProfile.Instance.ProfileFieldsData.GetPlayerAge(), 
                OnlineFrameworkSystem.GENDER.UNSPECIFIED, 
                OnlineLibsUtilsSystemExt.GetCountryCodeWithCoppaOverride(GetSystem<OnlineLibsUtilsSystem>()));

            if (response == OnlineFrameworkSystem.PrivacyErrorCodes.OPERATION_SUCCESS && !PlayerProfile.Instance.ProfileFieldsData.IsPlayerAgeRestricted())
            {
                GetSystemInternal<SocialSystem>().InitSocialNetworks();
                m_SocialSystemInitCompletionSource.SetResult(true);
            }
            else
            {
                if (response != OnlineFrameworkSystem.PrivacyErrorCodes.OPERATION_SUCCESS)
                {
                    LogUtils.Error($"Failed to set coppa info in OF error code {response}");
                }

                m_SocialSystemInitCompletionSource.SetResult(false);
            }
        }

        return m_SocialSystemInitCompletionSource.Task.Result;
    }

    public void Update()
    {
        // The deferred redirect runs before the manager is pumped, one frame after the popup
        // closed.
        if (triggerRedirectNextUpdate)
        {
            ProcessRedirect(cachedRedirect);
            cachedRedirect = "";
            triggerRedirectNextUpdate = false;
        }

        OnlineSystemManager.Update((UInt32)GameApplication.Instance.World.DeltaTime.Milliseconds);
        // Checked every frame until the bridge first reports INITIALIZED.
        if (!m_OnlineSystemInitCompletionSource.Task.IsCompleted)
        {
            if (OnlineSystemManager.GetStatus() == (int)lannelia.OnlineSystemManager.BridgeStatus.INITIALIZED)
            {
                m_OnlineSystemInitCompletionSource.SetResult(null);
            }
        }
    }

    protected override void OnDestroy()
    {
        if (OnlineSystemManager != null)
        {
            // The manager's OnDestroy runs before Dispose, and both run before the base class
            // teardown.
            OnlineSystemManager.OnDestroy();
            OnlineSystemManager.Dispose();
        }
        base.OnDestroy();
    }

    [MonoPInvokeCallback(typeof(lannelia.OnlineSystemManager.CB_Log))]
	public static void LogCallback(string msg)
	{
    }
}
