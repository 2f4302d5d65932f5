/*
 * Wraps the native online system manager and turns its callbacks into managed events. GetSystem
 * builds a fresh managed wrapper around the native subsystem pointer looked up by type name.
 * RegisterCallbacks makes one lambda per event, stores it in a field, and wraps it in a GCHandle.
 * It then passes the handle pointers to the matching subsystems so native code can raise the
 * events later. OnDestroy clears six of the event lists and frees their handles. The remaining
 * public methods forward lifecycle, logging, path and settings calls to native exports, using the
 * Self pointer set by the constructors.
 */
using reactor;
using lannelia;
using System;
using System.Runtime.InteropServices;
using System.Resources;
namespace lannelia
{
public class OnlineSystemManager : lannelia.SystemManager
{
    /// <summary>
    /// Copies a managed byte array into unmanaged memory from AllocHGlobal; a null array throws a
    /// NullReferenceException at byteData.Length before any memory is allocated.
    /// </summary>
    public class ByteArrayWrapper : IDisposable
    {
        public IntPtr Ptr { get; private set; }
        public ByteArrayWrapper(byte[] byteData)
        {
            Ptr = Marshal.AllocHGlobal(byteData.Length);
            Marshal.Copy(byteData, 0, Ptr, byteData.Length);
        }
        /// <summary>
        /// The finalizer frees the memory only when Dispose has not already set Ptr to zero.
        /// </summary>
        ~ByteArrayWrapper()
        {
            if (Ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(Ptr);
                Ptr = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Clears Ptr and suppresses finalization so the finalizer won't free the same block a
        /// second time.
        /// </summary>
        public void Dispose()
        {
            Marshal.FreeHGlobal(Ptr);
            Ptr = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Allows a wrapper to be passed directly where an IntPtr is expected; after Dispose this
        /// yields IntPtr.Zero.
        /// </summary>
        public static implicit operator IntPtr(ByteArrayWrapper w)
        {
            return w.Ptr;
        }
    }
    public enum ResponseValue
    {
      SUCCESS,
      BRIDGE_NOT_CREATED,
      BRIDGE_ALREADY_CREATED,
      CALLBACK_IS_NULL,
      CALLBACK_SAVED
    }

    /// <summary>
    /// Apart from INITIALIZED and NOT_CREATED, the values are distinct powers of two, so an int
    /// from GetStatus can combine them. For example, 10 is 2 | 8 (GAIA_NOT_INITIALIZED and
    /// SOCIAL_NOT_INITIALIZED). A value of 0 means no bit is set.
    /// </summary>
    public enum BridgeStatus
    {
      INITIALIZED = 0,
      NOT_CREATED = 1,
      GAIA_NOT_INITIALIZED = 2,
      IAP_NOT_INITIALIZED = 4,
      SOCIAL_NOT_INITIALIZED = 8,
      HESTIA_NOT_INITIALIZED = 16, // 0x00000010
      ANUBIS_NOT_INITIALIZED = 32, // 0x00000020
      OF_NOT_INITIALIZED = 64, // 0x00000040
      IGB_NOT_INITIALIZED = 128, // 0x00000080
      IGP_NOT_INITIALIZED = 256, // 0x00000100
      POPUPS_NOT_INITIALIZED = 512, // 0x00000200
    }

    /// <summary>
    /// Each handle pairs with the delegate field of the same prefix below. Handles allocated as
    /// Weak stay valid only while that field still references the delegate, which is why the
    /// delegates are kept in fields and not just in locals.
    /// </summary>
    private System.Runtime.InteropServices.GCHandle gaiaInitHandle, listDatacentersHandle, osirisImportFriendsHandle, transCompletedHandle, triggerPointcutHandle,
    crmConfigRefreshedHandle, manhattanPopulateSettingsHandle, getConfigFromServerHandle, popupsHandle, authHandle;
    
    private Action<GaiaRequest> gaiaInitFunc, listDatacentersFunc, osirisImportFriendsFunc;
    private Action<String, int> transCompletedFunc;
    private Func<CRMSystem.ActionType, bool, string, int> triggerPointcutFunc;
    private Action crmConfigRefreshedFunc;
    private Action<ManhattanInitSettings> manhattanPopulateSettingsFunc;
    private Func<string> getConfigFromServerFunc;
    private Action<string, bool, PopupsSystem.PopupState> popupsFunc;
    private Action<GaiaRequest, string> authFunc;
    
    public delegate void CB_Log(string messageLog);
    public delegate IntPtr CB_ReadStreamingAsset(string filename, IntPtr refSize);

    /// <summary>
    /// Static references keep the logger and streaming-asset delegates reachable after they have
    /// been marshalled to native function pointers.
    /// </summary>
    private static CB_Log s_EnableCustomLoggerCB_Log_OnlineSystemManager_CB_Log;
    private static CB_ReadStreamingAsset s_RegisterReadStreamingAssetCallbackCB_ReadStreamingAsset_OnlineSystemManager_CB_ReadStreamingAsset;

    public event GaiaSystem.GaiaRequestHandler GaiaInitObservers;
    public event GaiaSystem.GaiaRequestHandler ListDatacentersObservers;
    public event GaiaSystem.GaiaRequestHandler OsirisImportFriendsObservers;
    public event IAPSystem.TransactionCompletedHandler TransactionCompletedObservers;
    public event GaiaSystem.TriggerPointcutHandler TriggerPointcutObservers;
    public event EventHandler CrmConfigRefreshedObservers;
    public event PopupsSystem.PopupsHandler PopupsObservers;
    public event GaiaSystem.AuthHandler AuthObservers;
    
    /// <summary>
    /// The full type name selects the native subsystem, and Activator then calls T's constructor
    /// that takes an IntPtr. T therefore needs such a public constructor, or Activator throws. Each
    /// call returns a new wrapper object around the same native pointer.
    /// </summary>
    public T GetSystem<T>() where T : OnlineSystem
    {
        return (T)Activator.CreateInstance(typeof(T), new object[] {_Internal_GetSystemOfType(typeof(T).FullName)});
    }
    
    /* callback registration to native system for online system */
    public void RegisterCallbacks()
    {
        // These three subsystems take static callback methods directly, with no per-instance
        // handle.
        GetSystem<lannelia.GaiaSystem>().RegisterGaiaTaskCallback(GaiaSystem.GaiaTaskCallback);
        GetSystem<lannelia.CRMSystem>().RegisterCrmTaskCallback(lannelia.CRMSystem.GetConfigCallback);
        GetSystem<lannelia.SocialSystem>().RegisterSocialCallback(lannelia.SocialSystem.GlSocialTaskCallback);

        // Each lambda below converts raw native arguments into an args object and raises the
        // matching event. The null-conditional Invoke makes a callback with no subscribers a
        // no-op.
        transCompletedFunc = (items, result) =>
        {
            var args = new IAPSystem.TransactionCompletedArgs(items, result);
            TransactionCompletedObservers?.Invoke(this, args);
        };
        // GCHandleType.Weak does not keep the delegate alive by itself; the transCompletedFunc
        // field does.
        transCompletedHandle = GCHandle.Alloc(transCompletedFunc, GCHandleType.Weak);

        triggerPointcutFunc = (actionType, result, jsondata) =>
        {
            var args = new GaiaSystem.TriggerPointcutArgs(actionType, result, jsondata);
            TriggerPointcutObservers?.Invoke(this, args);
            // Always returns 0 to the native caller, whatever the observers do.
            return 0;
        };
        triggerPointcutHandle = GCHandle.Alloc(triggerPointcutFunc, GCHandleType.Weak);

        crmConfigRefreshedFunc = () =>
        {
            CrmConfigRefreshedObservers?.Invoke(this, new EventArgs());
        };
        crmConfigRefreshedHandle = GCHandle.Alloc(crmConfigRefreshedFunc, GCHandleType.Weak);

        osirisImportFriendsFunc = (response) =>
        {
            var args = new GaiaSystem.GaiaRequestArgs(response);
            OsirisImportFriendsObservers?.Invoke(this, args);
        };
        osirisImportFriendsHandle = GCHandle.Alloc(osirisImportFriendsFunc, GCHandleType.Weak);

        gaiaInitFunc = (response) =>
        {
            var args = new GaiaSystem.GaiaRequestArgs(response);
            GaiaInitObservers?.Invoke(this, args);
        };
        gaiaInitHandle = GCHandle.Alloc(gaiaInitFunc, GCHandleType.Weak);

        authFunc = (response, bannedMsg) =>
        {
            var args = new GaiaSystem.AuthArgs(response, bannedMsg);
            AuthObservers?.Invoke(this, args);
        };
        authHandle = GCHandle.Alloc(authFunc, GCHandleType.Weak);

        listDatacentersFunc = (response) =>
        {
            var args = new GaiaSystem.GaiaRequestArgs(response);
            ListDatacentersObservers?.Invoke(this, args);
        };
        // This handle and popupsHandle use the default Normal type, so they keep their delegates
        // alive on their own, unlike the Weak handles above.
        listDatacentersHandle = GCHandle.Alloc(listDatacentersFunc);

        popupsFunc = (redirectMsg, isAnimated, state) =>
      {
          PopupsObservers?.Invoke(this, redirectMsg, isAnimated, state);
      };

        popupsHandle = System.Runtime.InteropServices.GCHandle.Alloc(popupsFunc);

        // All handles are allocated before any pointer is handed out, so each native subsystem
        // receives a valid handle from the start.
        GetSystem<IAPSystem>().RegisterTransactionCompletedCallback(GCHandle.ToIntPtr(transCompletedHandle));
        GetSystem<CRMSystem>().RegisterTriggerPointcutCallback(GCHandle.ToIntPtr(triggerPointcutHandle));
        GetSystem<CRMSystem>().RegisterConfigRefreshedCallback(GCHandle.ToIntPtr(crmConfigRefreshedHandle));
        GetSystem<GaiaSystem>().RegisterOsirisImportFriendsResultCallback(GCHandle.ToIntPtr(osirisImportFriendsHandle));
        GetSystem<GaiaSystem>().RegisterGaiaInitCallback(GCHandle.ToIntPtr(gaiaInitHandle));
        GetSystem<GaiaSystem>().RegisterAuthCallback(GCHandle.ToIntPtr(authHandle));
        GetSystem<GaiaSystem>().RegisterGaiaListDatacentersCallback(GCHandle.ToIntPtr(listDatacentersHandle));

        GetSystem<PopupsSystem>().RegisterPopupsCallback(GCHandle.ToIntPtr(popupsHandle));
        GetSystem<ManhattanSystem>().RegisterAssetSelectorCallback(lannelia.ManhattanSystem.AssetSelectorCallback);
        GetSystem<ManhattanSystem>().RegisterAssetSorterCallback(lannelia.ManhattanSystem.AssetSorterCallback);
        // Installs the COPPA trampoline; SetCoppaInfoAsync tasks complete only after this has run.
        GetSystem<lannelia.OnlineFrameworkSystem>().RegisterSetCoppaInfo();
        
    }
    
    /// <summary>
    /// The Func is stored in a field because the handle is Weak. OnlineFrameworkSystem's trampoline
    /// resolves this handle and calls the Func each time native asks for config.
    /// </summary>
    public void RegisterGetConfigFromServerFunc(Func<String> del)
    {
        getConfigFromServerFunc = del;
        getConfigFromServerHandle = GCHandle.Alloc(getConfigFromServerFunc, GCHandleType.Weak);
        GetSystem<lannelia.OnlineFrameworkSystem>().RegisterGetConfigFromServerFunc(GCHandle.ToIntPtr(getConfigFromServerHandle));
    }

    /// <summary>
    /// As with the config function, the field keeps the delegate alive behind its Weak handle while
    /// ManhattanSystem holds the pointer.
    /// </summary>
    public void RegisterManhattanPopulateSettingsCallback(Action<ManhattanInitSettings> del)
    {
        manhattanPopulateSettingsFunc = del;
        manhattanPopulateSettingsHandle = GCHandle.Alloc(manhattanPopulateSettingsFunc, GCHandleType.Weak);
        GetSystem<ManhattanSystem>().RegisterPopulateSettingsCallback(GCHandle.ToIntPtr(manhattanPopulateSettingsHandle));
    }

    public static void PrintLog(string str)
    {
        System.Console.WriteLine(str);
    }

    /// <summary>
    /// Requires RegisterCallbacks to have run first, because freeing a GCHandle that was never
    /// allocated throws InvalidOperationException. Once these handles are freed, native must not
    /// use the pointers it was given for them.
    /// </summary>
    public void OnDestroy()
    {
        GaiaInitObservers = null;
        ListDatacentersObservers = null;
        TriggerPointcutObservers = null;
        TransactionCompletedObservers = null;
        CrmConfigRefreshedObservers = null;
        OsirisImportFriendsObservers = null;
        gaiaInitHandle.Free();
        listDatacentersHandle.Free();
        triggerPointcutHandle.Free();
        transCompletedHandle.Free();
        crmConfigRefreshedHandle.Free();
        osirisImportFriendsHandle.Free();
    }
    public OnlineSystemManager(IntPtr _self)
        : base(_self)
    {
    }
    public void InitializeBridge()
    {
        OnlineSystemManager_InitializeBridge(((INativeReference)this).Self);
    }

    public void Update(uint dt)
    {
        OnlineSystemManager_Update(((INativeReference)this).Self, dt);
    }

    public void Resume()
    {
        OnlineSystemManager_Resume(((INativeReference)this).Self);
    }

    public void Pause()
    {
        OnlineSystemManager_Pause(((INativeReference)this).Self);
    }

    public void Close()
    {
        OnlineSystemManager_Close(((INativeReference)this).Self);
    }

    public int GetStatus()
    {
        return OnlineSystemManager_GetStatus(((INativeReference)this).Self);
    }

    public void Initialize()
    {
        OnlineSystemManager_Initialize(((INativeReference)this).Self);
    }

    /// <summary>
    /// The static field keeps cb reachable for as long as native may call it.
    /// </summary>
    public void EnableCustomLogger(CB_Log cb)
    {
        s_EnableCustomLoggerCB_Log_OnlineSystemManager_CB_Log = cb;
        OnlineSystemManager_EnableCustomLogger(((INativeReference)this).Self, cb);
    }

    public void DisableCustomLogger()
    {
        OnlineSystemManager_DisableCustomLogger(((INativeReference)this).Self);
    }

    public void EnableFileLogger()
    {
        OnlineSystemManager_EnableFileLogger(((INativeReference)this).Self);
    }

    /// <summary>
    /// Static, because the native registration takes no instance pointer; the delegate is also kept
    /// in a static field.
    /// </summary>
    public static void RegisterReadStreamingAssetCallback(CB_ReadStreamingAsset cb)
    {
        s_RegisterReadStreamingAssetCallbackCB_ReadStreamingAsset_OnlineSystemManager_CB_ReadStreamingAsset = cb;
        OnlineSystemManager_RegisterReadStreamingAssetCallback(cb);
    }

    public static IntPtr _ReadStreamingAssetInternal(string fileName, IntPtr refSize)
    {
        return OnlineSystemManager__ReadStreamingAssetInternal(fileName, refSize);
    }

    public void ShowCannotGoBack()
    {
        OnlineSystemManager_ShowCannotGoBack(((INativeReference)this).Self);
    }

    /// <summary>
    /// Because this virtual method is called from the constructor, an override runs before the
    /// derived class's constructor body. A null array throws at .Length before native is reached.
    /// </summary>
    protected virtual void ConstructNative(byte[] creationSettingsJsonString)
    {
        InitSelf(OnlineSystemManager_Construct_std_vector_uint8_t_(creationSettingsJsonString, creationSettingsJsonString.Length));
    }
    public OnlineSystemManager(byte[] creationSettingsJsonString)
    {
        ConstructNative(creationSettingsJsonString);
    }
    public void Init()
    {
        OnlineSystemManager_Init(((INativeReference)this).Self);
    }

    public bool IsUserMusicPlaying()
    {
        return OnlineSystemManager_IsUserMusicPlaying(((INativeReference)this).Self);
    }

    /// <summary>
    /// PtrToStringAnsi copies the native ANSI string into a managed string and returns null if the
    /// pointer is zero; the native buffer is not released here.
    /// </summary>
    public string GetStandardPathForDataAssets()
    {
        return Marshal.PtrToStringAnsi(OnlineSystemManager_GetStandardPathForDataAssets(((INativeReference)this).Self));
    }

    public void SetApplicationDataPath(string sb)
    {
        OnlineSystemManager_SetApplicationDataPath(((INativeReference)this).Self, sb);
    }

    public void SetApplicationCachePath(string sb)
    {
        OnlineSystemManager_SetApplicationCachePath(((INativeReference)this).Self, sb);
    }

    public string GetApplicationDataPath()
    {
        return Marshal.PtrToStringAnsi(OnlineSystemManager_GetApplicationDataPath(((INativeReference)this).Self));
    }

    /// <summary>
    /// A zero pointer from native comes back as null; any other pointer is wrapped in a new
    /// CreationSettings.
    /// </summary>
    public CreationSettings GetCreationSettings()
    {
        IntPtr ret = new IntPtr();
        ret = OnlineSystemManager_GetCreationSettings(((INativeReference)this).Self);
        if (ret == new IntPtr()) return null;
        return new CreationSettings(ret);
    }
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_InitializeBridge(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_Update(IntPtr self, uint dt);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_Resume(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_Pause(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_Close(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern int OnlineSystemManager_GetStatus(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_Initialize(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_EnableCustomLogger(IntPtr self, CB_Log cb);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_DisableCustomLogger(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_EnableFileLogger(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_RegisterReadStreamingAssetCallback(CB_ReadStreamingAsset cb);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr OnlineSystemManager__ReadStreamingAssetInternal(string fileName, IntPtr refSize);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_ShowCannotGoBack(IntPtr self);
    /// <summary>
    /// The array is marshalled in one direction as a pointer to its bytes, so native also needs the
    /// explicit size argument to know the length.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr OnlineSystemManager_Construct_std_vector_uint8_t_([In] byte[] creationSettingsJsonString_items, int creationSettingsJsonString_size);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_Init(IntPtr self);
    /// <summary>
    /// Reads the native return value as a single-byte bool and not as the default four-byte Win32
    /// BOOL.
    /// </summary>
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    [return : MarshalAs(UnmanagedType.U1)]
    static extern bool OnlineSystemManager_IsUserMusicPlaying(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr OnlineSystemManager_GetStandardPathForDataAssets(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_SetApplicationDataPath(IntPtr self, String sb);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern void OnlineSystemManager_SetApplicationCachePath(IntPtr self, String sb);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr OnlineSystemManager_GetApplicationDataPath(IntPtr self);
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
    static extern IntPtr OnlineSystemManager_GetCreationSettings(IntPtr self);
}
}
