/*
 * Wraps a native asset-manager object in a managed class. Each call goes through P/Invoke to
 * nativeengine.dll, and any returned native pointer becomes a Result, Asset, AssetSet,
 * Installation or Uninstallation wrapper, or null when it is zero. Construction runs from the
 * public constructor through the protected one into ConstructNative, which pins the two callback
 * delegates and stores the native pointer in self; the public constructor then gives native code a
 * weak handle to this object. Selector and sorter delegates reach native code as GC handles, and
 * native code calls back into Static_AssetSelector or Static_AssetSorter, which recover the
 * delegate from that handle. Wrappers that pass self to native code throw once it is zero, which
 * it becomes when Dispose or the finalizer destroys the native object and frees the delegate
 * handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Manhattan
{
/// <summary>
/// Owns one native object through self and two GCHandles that keep the construction-time callback
/// delegates reachable. Dispose and the finalizer both lead into Dispose2, whose disposed flag lets
/// the cleanup body run only once.
/// </summary>
public class AssetManager : IDisposable, INativeReference
{

    /// <summary>
    /// Starting StringBuilder capacity for the three buffer-filling getters. A longer result
    /// triggers one resized retry rather than a failure.
    /// </summary>
    private const int defaultStringSize = 384;

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_Destruct")]
    private static extern void AssetManagerAdapter_Destruct(IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_GetDLCRootFolder")]
    private static extern IntPtr AssetManagerAdapter_GetDLCRootFolder();

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_GetProtocolVersion")]
    private static extern uint AssetManagerAdapter_GetProtocolVersion();

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_GetCacheFolder")]
    private static extern int AssetManagerAdapter_GetCacheFolder([MarshalAs(UnmanagedType.LPStr)] StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_GetDocumentsFolder")]
    private static extern int AssetManagerAdapter_GetDocumentsFolder([MarshalAs(UnmanagedType.LPStr)] StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_GetFileTypeExtension")]
    private static extern int AssetManagerAdapter_GetFileTypeExtension(FileType i_fileType, [MarshalAs(UnmanagedType.LPStr)] StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_SetFileTypeExtension")]
    private static extern void AssetManagerAdapter_SetFileTypeExtension(FileType i_fileType, String i_value);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_jasync_FlushEvents")]
    private static extern void AssetManagerAdapter_jasync_FlushEvents();

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_jasync_Scheduler_UpdateAllSchedulers")]
    private static extern void AssetManagerAdapter_jasync_Scheduler_UpdateAllSchedulers();

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_Construct_AssetManagerStrategyAdapter_AssetSelectorFunction_AssetSorterFunction")]
    private static extern IntPtr AssetManagerAdapter_Construct_AssetManagerStrategyAdapter_AssetSelectorFunction_AssetSorterFunction(IntPtr i_strategy, Manhattan.AssetManager.AssetSelectorFunction i_assetSelectorFunction, Manhattan.AssetManager.AssetSorterFunction i_assetSorterFunction);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_SetWeakGCHandle")]
    private static extern void AssetManagerAdapter_SetWeakGCHandle(
        /*AssetManagerAdapter*/ IntPtr self,


        /*IntPtr*/ IntPtr i_weakHandle);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_Initialize")]
    private static extern IntPtr AssetManagerAdapter_Initialize(
        /*AssetManagerAdapter*/ IntPtr self,


        /*SettingsAdapter*/ IntPtr i_settings);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_Initialize0")]
    private static extern IntPtr AssetManagerAdapter_Initialize0(
        /*AssetManagerAdapter*/ IntPtr self,


        /*InstallationMethod*/ InstallationMethod i_installationMethod,

        /*SettingsAdapter*/ IntPtr i_settings,

        /*MetaDataAdapter*/ IntPtr i_metaData);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_UpdatePandoraURL")]
    private static extern IntPtr AssetManagerAdapter_UpdatePandoraURL(
        /*AssetManagerAdapter*/ IntPtr self,


        /*String*/ String i_pandoraUrl);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_Terminate")]
    private static extern void AssetManagerAdapter_Terminate(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_IsInitialized")]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool AssetManagerAdapter_IsInitialized(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_IsCheckingUpdate")]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool AssetManagerAdapter_IsCheckingUpdate(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_IsTerminated")]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool AssetManagerAdapter_IsTerminated(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_GetVersion")]
    private static extern uint AssetManagerAdapter_GetVersion(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_SetStrategy")]
    private static extern IntPtr AssetManagerAdapter_SetStrategy(
        /*AssetManagerAdapter*/ IntPtr self,


        /*AssetManagerStrategyAdapter*/ IntPtr i_value);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_GetAsset")]
    private static extern IntPtr AssetManagerAdapter_GetAsset(
        /*AssetManagerAdapter*/ IntPtr self,


        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_GetAssets")]
    private static extern IntPtr AssetManagerAdapter_GetAssets(
        /*AssetManagerAdapter*/ IntPtr self,


        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_GetAssets0")]
    private static extern IntPtr AssetManagerAdapter_GetAssets0(
        /*AssetManagerAdapter*/ IntPtr self,


        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*IntPtr*/ IntPtr i_sorterDelegateGCHandle);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_CreateInstallation")]
    private static extern IntPtr AssetManagerAdapter_CreateInstallation(
        /*AssetManagerAdapter*/ IntPtr self,

        /*SchedulingPolicy*/ SchedulingPolicy i_schedulingPolicy,

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*InstallationStrategyAdapter*/ IntPtr i_installationStrategy);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_CreateInstallation0")]
    private static extern IntPtr AssetManagerAdapter_CreateInstallation0(
        /*AssetManagerAdapter*/ IntPtr self,

        /*SchedulingPolicy*/ SchedulingPolicy i_schedulingPolicy,

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*InstallationStrategyAdapter*/ IntPtr i_installationStrategy,

        /*InstallationSettings*/ IntPtr i_settings);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_CreateInstallation1")]
    private static extern IntPtr AssetManagerAdapter_CreateInstallation1(
        /*AssetManagerAdapter*/ IntPtr self,

        /*SchedulingPolicy*/ SchedulingPolicy i_schedulingPolicy,

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*IntPtr*/ IntPtr sorterDelegateGCHandle,

        /*InstallationStrategyAdapter*/ IntPtr i_installationStrategy);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_CreateInstallation2")]
    private static extern IntPtr AssetManagerAdapter_CreateInstallation2(
        /*AssetManagerAdapter*/ IntPtr self,

        /*SchedulingPolicy*/ SchedulingPolicy i_schedulingPolicy,

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*IntPtr*/ IntPtr sorterDelegateGCHandle,

        /*InstallationStrategyAdapter*/ IntPtr i_installationStrategy,

        /*InstallationSettings*/ IntPtr i_settings);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_CreateUninstallation")]
    private static extern IntPtr AssetManagerAdapter_CreateUninstallation(
        /*AssetManagerAdapter*/ IntPtr self,


        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_CreateUninstallation0")]
    private static extern IntPtr AssetManagerAdapter_CreateUninstallation0(
        /*AssetManagerAdapter*/ IntPtr self,


        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*IntPtr*/ IntPtr i_sorterDelegateGCHandle);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_Pause")]
    private static extern IntPtr AssetManagerAdapter_Pause(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_Resume")]
    private static extern IntPtr AssetManagerAdapter_Resume(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_CancelAll")]
    private static extern IntPtr AssetManagerAdapter_CancelAll(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_CheckUpdate")]
    private static extern IntPtr AssetManagerAdapter_CheckUpdate(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_ComputeRequiredDiskSpace")]
    private static extern ulong AssetManagerAdapter_ComputeRequiredDiskSpace(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_CleanUp")]
    private static extern IntPtr AssetManagerAdapter_CleanUp(
        /*AssetManagerAdapter*/ IntPtr self);

    // AssetManagerAdapter
    [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AssetManagerAdapter_Update")]
    private static extern void AssetManagerAdapter_Update(
        /*AssetManagerAdapter*/ IntPtr self);

    /// <summary>
    /// Static callback that native code invokes to test one candidate asset. The attribute marks it
    /// as a reverse P/Invoke target so ahead-of-time runtimes can expose it as a function pointer.
    /// Because it is static, the user's AssetSelector arrives indirectly, as the handle argument.
    /// </summary>
    [MonoPInvokeCallback(typeof(AssetSelectorFunction))]
    private static bool Static_AssetSelector(

        /*IntPtr*/ IntPtr i_delegateHandle,

        /*AssetAdapter*/IntPtr i_candidate)
    {
        // i_delegateHandle is the selector handle that GetAsset, GetAssets, CreateInstallation or
        // CreateUninstallation passed to native code. The cast therefore holds as long as native
        // code hands that same handle back unchanged.
        AssetSelector delegateInstance = (AssetSelector)GCHandleReferenceCounter.GetObjectFromHandle(i_delegateHandle);
        // A fresh Asset wraps the candidate pointer on every call, and the delegate's bool goes
        // straight back to native code as the answer.
        return delegateInstance(new Asset(i_candidate));
    }

    /// <summary>
    /// Static comparison callback with the same handle-first layout as Static_AssetSelector: the
    /// sorter's handle, then two asset pointers.
    /// </summary>
    [MonoPInvokeCallback(typeof(AssetSorterFunction))]
    private static bool Static_AssetSorter(

        /*IntPtr*/ IntPtr i_delegateHandle,

        /*AssetAdapter*/IntPtr i_first,

        /*AssetAdapter*/IntPtr i_second)
    {
        AssetSorter delegateInstance = (AssetSorter)GCHandleReferenceCounter.GetObjectFromHandle(i_delegateHandle);
        // Both pointers are wrapped in new Asset objects in the order received, so the sorter sees
        // first and second exactly as native code passed them.
        return delegateInstance(new Asset(i_first), new Asset(i_second));
    }

    /// <summary>
    /// Fetches the cache folder path by letting native code format into a managed buffer. The
    /// native return follows the snprintf convention: the full length the text needs, not counting
    /// the terminator, or a negative number on error.
    /// </summary>
    public static String GetCacheFolder()
    {
        StringBuilder o_stringBuilder = new StringBuilder(defaultStringSize);

        int charactersWritten;
        // Capacity, not Length, is passed as the limit, because the marshaler hands native code a
        // buffer sized to the builder's capacity.
        charactersWritten = AssetManagerAdapter_GetCacheFolder(o_stringBuilder, (UInt64)(o_stringBuilder.Capacity));

        // A negative count means native formatting failed outright, so there is nothing to retry.
        if (charactersWritten < 0)
        {
            throw new Exception(String.Format("Failed to marshal CacheFolder. std::snprintf returned {0}", charactersWritten));
        }

        // A count equal to or above capacity means the text was cut short to fit. Example: a
        // 500-character path against a 384-capacity buffer returns 500, so the buffer grows to at
        // least 501 and native code is asked again.
        if (charactersWritten >= o_stringBuilder.Capacity)
        {
            // Drops any truncated text before the second attempt.
            o_stringBuilder.Clear();
            // The +1 leaves room for the terminator. Without it, a 500-character result in a
            // 500-capacity buffer would still be truncated and fail the check below.
            o_stringBuilder.EnsureCapacity(charactersWritten + 1);
            // Capacity is read again here because EnsureCapacity may allocate more than was
            // requested.
            charactersWritten = AssetManagerAdapter_GetCacheFolder(o_stringBuilder, (UInt64)(o_stringBuilder.Capacity));

            // Only one retry is made. If the length grew between the calls, or the call failed,
            // the method throws instead of looping.
            if (charactersWritten < 0 || charactersWritten >= o_stringBuilder.Capacity)
            {
                throw new Exception(String.Format("Failed to marshal CacheFolder, tried to increase buffer size to the proper size but std::snprintf returned {0}", charactersWritten));
            }
        }

        // Returns the text the marshaler copied back from the native buffer.
        return o_stringBuilder.ToString();

    }

    /// <summary>
    /// Same two-pass buffer protocol as GetCacheFolder, applied to the documents folder: one try at
    /// 384 characters, one resized retry, and an exception for a negative count or for a retry that
    /// still does not fit.
    /// </summary>
    public static String GetDocumentsFolder()
    {
        StringBuilder o_stringBuilder = new StringBuilder(defaultStringSize);

        int charactersWritten;
        charactersWritten = AssetManagerAdapter_GetDocumentsFolder(o_stringBuilder, (UInt64)(o_stringBuilder.Capacity));

        if (charactersWritten < 0)
        {
            throw new Exception(String.Format("Failed to marshal DocumentsFolder. std::snprintf returned {0}", charactersWritten));
        }

        if (charactersWritten >= o_stringBuilder.Capacity)
        {
            o_stringBuilder.Clear();
            o_stringBuilder.EnsureCapacity(charactersWritten + 1);
            charactersWritten = AssetManagerAdapter_GetDocumentsFolder(o_stringBuilder, (UInt64)(o_stringBuilder.Capacity));

            if (charactersWritten < 0 || charactersWritten >= o_stringBuilder.Capacity)
            {
                throw new Exception(String.Format("Failed to marshal DocumentsFolder, tried to increase buffer size to the proper size but std::snprintf returned {0}", charactersWritten));
            }
        }

        return o_stringBuilder.ToString();

    }

    /// <summary>
    /// Same two-pass buffer protocol. i_fileType is passed unchanged to both native calls, so the
    /// retry formats the same extension it measured.
    /// </summary>
    public static String GetFileTypeExtension(FileType i_fileType)
    {
        StringBuilder o_stringBuilder = new StringBuilder(defaultStringSize);

        int charactersWritten;
        charactersWritten = AssetManagerAdapter_GetFileTypeExtension(i_fileType, o_stringBuilder, (UInt64)(o_stringBuilder.Capacity));

        if (charactersWritten < 0)
        {
            throw new Exception(String.Format("Failed to marshal FileTypeExtension. std::snprintf returned {0}", charactersWritten));
        }

        if (charactersWritten >= o_stringBuilder.Capacity)
        {
            o_stringBuilder.Clear();
            o_stringBuilder.EnsureCapacity(charactersWritten + 1);
            charactersWritten = AssetManagerAdapter_GetFileTypeExtension(i_fileType, o_stringBuilder, (UInt64)(o_stringBuilder.Capacity));

            if (charactersWritten < 0 || charactersWritten >= o_stringBuilder.Capacity)
            {
                throw new Exception(String.Format("Failed to marshal FileTypeExtension, tried to increase buffer size to the proper size but std::snprintf returned {0}", charactersWritten));
            }
        }

        return o_stringBuilder.ToString();

    }

    /// <summary>
    /// Turns the managed selector into a handle, asks native code for one asset, and releases the
    /// handle afterwards. Returns null when native code returns no asset pointer.
    /// </summary>
    public Asset GetAsset(AssetSelector i_selector)
    {

        // A Normal handle is requested so the selector stays reachable while native code calls
        // Static_AssetSelector with it during the lookup.
        IntPtr i_selectorDelegateGCHandle = GCHandleReferenceCounter.Retain(i_selector, GCHandleType.Normal, 1);

        Asset returnValue = GetAsset(i_selectorDelegateGCHandle);
        // The release comes right after the call returns, so native code must finish using the
        // handle within that call.
        GCHandleReferenceCounter.Release(i_selectorDelegateGCHandle);
        return returnValue;
    }

    /// <summary>
    /// Same retain, call and release sequence as GetAsset, but the native result is wrapped in an
    /// AssetSet, or null for a zero pointer.
    /// </summary>
    public AssetSet GetAssets(AssetSelector i_selector)
    {

        IntPtr i_selectorDelegateGCHandle = GCHandleReferenceCounter.Retain(i_selector, GCHandleType.Normal, 1);

        AssetSet returnValue = GetAssets(i_selectorDelegateGCHandle);
        GCHandleReferenceCounter.Release(i_selectorDelegateGCHandle);
        return returnValue;
    }

    /// <summary>
    /// Retains the selector and the sorter separately so native code can reach both
    /// Static_AssetSelector and Static_AssetSorter during the query. Both handles are released once
    /// the single call returns.
    /// </summary>
    public AssetSet GetAssets(AssetSelector i_selector, AssetSorter i_sorter)
    {

        IntPtr i_selectorDelegateGCHandle = GCHandleReferenceCounter.Retain(i_selector, GCHandleType.Normal, 1);

        IntPtr i_sorterDelegateGCHandle = GCHandleReferenceCounter.Retain(i_sorter, GCHandleType.Normal, 1);

        AssetSet returnValue = GetAssets(i_selectorDelegateGCHandle, i_sorterDelegateGCHandle);
        GCHandleReferenceCounter.Release(i_selectorDelegateGCHandle);
        GCHandleReferenceCounter.Release(i_sorterDelegateGCHandle);
        return returnValue;
    }

    /// <summary>
    /// Starts an installation for the assets i_selector picks, using a strategy that must be fresh.
    /// The result is null when native code returns no installation pointer.
    /// </summary>
    public Installation CreateInstallation(SchedulingPolicy i_schedulingPolicy, AssetSelector i_selector, InstallationStrategy i_installationStrategy)
    {
        // The strategy is checked before any handle is retained, so rejecting a reused strategy
        // leaves no handle behind. Each Installation needs its own InstallationStrategy instance.
        if (i_installationStrategy.IsAlreadyOwned())
        {
            throw new System.InvalidOperationException("Installation Strategy can only be used once. Create a new installation Strategy for every new Installation request");
        }

        // This handle goes to native code together with the strategy, and this method does not
        // release it.
        IntPtr i_selectorDelegateGCHandle = GCHandleReferenceCounter.Retain(i_selector, GCHandleType.Normal, 1);

        Installation returnValue = CreateInstallation(i_schedulingPolicy, i_selectorDelegateGCHandle, i_installationStrategy);
        // The Strategy needs the GC Handle to query the selector, it will either not be used or release the GC Handle upon destruction.
        return returnValue;
    }

    /// <summary>
    /// Same as the three-argument overload, with InstallationSettings also forwarded as its native
    /// pointer.
    /// </summary>
    public Installation CreateInstallation(SchedulingPolicy i_schedulingPolicy, AssetSelector i_selector, InstallationStrategy i_installationStrategy, InstallationSettings i_settings)
    {
        if (i_installationStrategy.IsAlreadyOwned())
        {
            throw new System.InvalidOperationException("Installation Strategy can only be used once. Create a new installation Strategy for every new Installation request");
        }

        IntPtr i_selectorDelegateGCHandle = GCHandleReferenceCounter.Retain(i_selector, GCHandleType.Normal, 1);

        Installation returnValue = CreateInstallation(i_schedulingPolicy, i_selectorDelegateGCHandle, i_installationStrategy, i_settings);
        // The Strategy needs the GC Handle to query the selector, it will either not be used or release the GC Handle upon destruction.
        return returnValue;
    }

    /// <summary>
    /// Variant with a sorter. Both the selector and sorter handles are retained and passed on, and
    /// neither is released here.
    /// </summary>
    public Installation CreateInstallation(SchedulingPolicy i_schedulingPolicy, AssetSelector i_selector, AssetSorter i_sorter, InstallationStrategy i_installationStrategy)
    {
        if (i_installationStrategy.IsAlreadyOwned())
        {
            throw new System.InvalidOperationException("Installation Strategy can only be used once. Create a new installation Strategy for every new Installation request");
        }

        IntPtr i_selectorDelegateGCHandle = GCHandleReferenceCounter.Retain(i_selector, GCHandleType.Normal, 1);

        IntPtr i_sorterDelegateGCHandle = GCHandleReferenceCounter.Retain(i_sorter, GCHandleType.Normal, 1);

        Installation returnValue = CreateInstallation(i_schedulingPolicy, i_selectorDelegateGCHandle, i_sorterDelegateGCHandle, i_installationStrategy);
        // The Strategy needs the GC Handle to query the selector, it will either not be used or release the GC Handle upon destruction.
        return returnValue;
    }

    /// <summary>
    /// Fullest overload: selector, sorter, strategy and settings together, with the same one-use
    /// strategy check done first.
    /// </summary>
    public Installation CreateInstallation(SchedulingPolicy i_schedulingPolicy, AssetSelector i_selector, AssetSorter i_sorter, InstallationStrategy i_installationStrategy, InstallationSettings i_settings)
    {
        if (i_installationStrategy.IsAlreadyOwned())
        {
            throw new System.InvalidOperationException("Installation Strategy can only be used once. Create a new installation Strategy for every new Installation request");
        }

        IntPtr i_selectorDelegateGCHandle = GCHandleReferenceCounter.Retain(i_selector, GCHandleType.Normal, 1);

        IntPtr i_sorterDelegateGCHandle = GCHandleReferenceCounter.Retain(i_sorter, GCHandleType.Normal, 1);

        Installation returnValue = CreateInstallation(i_schedulingPolicy, i_selectorDelegateGCHandle, i_sorterDelegateGCHandle, i_installationStrategy, i_settings);
        // The Strategy needs the GC Handle to query the selector, it will either not be used or release the GC Handle upon destruction.
        return returnValue;
    }

    /// <summary>
    /// Creates an uninstallation for the assets i_selector picks. As with the query methods, the
    /// selector handle is released as soon as the native call returns.
    /// </summary>
    public Uninstallation CreateUninstallation(AssetSelector i_selector)
    {

        IntPtr i_selectorDelegateGCHandle = GCHandleReferenceCounter.Retain(i_selector, GCHandleType.Normal, 1);

        Uninstallation returnValue = CreateUninstallation(i_selectorDelegateGCHandle);
        GCHandleReferenceCounter.Release(i_selectorDelegateGCHandle);
        return returnValue;
    }

    /// <summary>
    /// Selector-and-sorter variant. Both handles are retained before the single native call and
    /// released after it.
    /// </summary>
    public Uninstallation CreateUninstallation(AssetSelector i_selector, AssetSorter i_sorter)
    {

        IntPtr i_selectorDelegateGCHandle = GCHandleReferenceCounter.Retain(i_selector, GCHandleType.Normal, 1);

        IntPtr i_sorterDelegateGCHandle = GCHandleReferenceCounter.Retain(i_sorter, GCHandleType.Normal, 1);

        Uninstallation returnValue = CreateUninstallation(i_selectorDelegateGCHandle, i_sorterDelegateGCHandle);
        GCHandleReferenceCounter.Release(i_selectorDelegateGCHandle);
        GCHandleReferenceCounter.Release(i_sorterDelegateGCHandle);
        return returnValue;
    }

    /// <summary>
    /// Explicit interface property through which the wrapper methods read the native pointer, by
    /// casting this to INativeReference.
    /// </summary>
    [DoNotSerialize]
    IntPtr INativeReference.Self { get { return self; } }

    /// <summary>
    /// Native-facing shape of the selector callback: the GC handle of the user's AssetSelector,
    /// then the candidate asset pointer. Instances go to native code at construction and are kept
    /// reachable by a stored GCHandle.
    /// </summary>
    public delegate bool AssetSelectorFunction(/*IntPtr*/ IntPtr i_delegateHandle,
        /*AssetAdapter*/IntPtr i_candidate);

    /// <summary>
    /// Native-facing shape of the sorter callback: the sorter's handle followed by two asset
    /// pointers. Static_AssetSorter matches it.
    /// </summary>
    public delegate bool AssetSorterFunction(/*IntPtr*/ IntPtr i_delegateHandle,
        /*AssetAdapter*/IntPtr i_first,
        /*AssetAdapter*/IntPtr i_second);

    /// <summary>
    /// Static pass-through. The string reaches native code with default string marshaling, and no
    /// result comes back to signal failure.
    /// </summary>
    public static void SetFileTypeExtension(FileType i_fileType, String i_value)
    {
        AssetManagerAdapter_SetFileTypeExtension(i_fileType, i_value);
    }

    /// <summary>
    /// Internal static pass-throughs that need no self, so they run whether or not any AssetManager
    /// has been constructed.
    /// </summary>
    internal static void jasync_FlushEvents()
    {
        AssetManagerAdapter_jasync_FlushEvents();
    }

    internal static void jasync_Scheduler_UpdateAllSchedulers()
    {
        AssetManagerAdapter_jasync_Scheduler_UpdateAllSchedulers();
    }

    /// <summary>
    /// Builds the native object and keeps both callback delegates reachable. Native code receives
    /// them as function pointers, which do not keep the delegates alive, so each delegate gets a
    /// GCHandle stored in a field until CloseHandle frees it.
    /// </summary>
    internal virtual void ConstructNative(AssetManagerStrategy i_strategy, Manhattan.AssetManager.AssetSelectorFunction i_assetSelectorFunction, Manhattan.AssetManager.AssetSorterFunction i_assetSorterFunction)
    {
        // Any handle left from an earlier construction is held in a local so it is freed only
        // after the new native object exists. On a first construction the field is default, so
        // IsAllocated is false and nothing is freed.
        System.Runtime.InteropServices.GCHandle temp_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction = m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction;
        m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_assetSelectorFunction);
        System.Runtime.InteropServices.GCHandle temp_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction = m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction;
        m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_assetSorterFunction);
        // The strategy is passed as its native pointer, and the returned pointer becomes self. A
        // zero return would make every self-checking wrapper throw.
        InitSelf(AssetManagerAdapter_Construct_AssetManagerStrategyAdapter_AssetSelectorFunction_AssetSorterFunction(i_strategy.GetCPlusPlusInstance(), i_assetSelectorFunction, i_assetSorterFunction));
        // Old handles are freed last, after the new ones are in place, so the delegates are never
        // left without a handle.
        if (temp_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction.IsAllocated) { temp_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction.Free(); }
        if (temp_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction.IsAllocated) { temp_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction.Free(); }

    }

    /// <summary>
    /// Lets a derived class supply its own callback functions. The public constructor uses it with
    /// the two static callbacks.
    /// </summary>
    protected AssetManager(AssetManagerStrategy i_strategy, Manhattan.AssetManager.AssetSelectorFunction i_assetSelectorFunction, Manhattan.AssetManager.AssetSorterFunction i_assetSorterFunction)
    {
        ConstructNative(i_strategy, i_assetSelectorFunction, i_assetSorterFunction);
    }

    /// <summary>
    /// Usual constructor: wires Static_AssetSelector and Static_AssetSorter as the callbacks, then
    /// registers a weak handle to this object with the native side.
    /// </summary>
    public AssetManager(AssetManagerStrategy i_strategy) : this(i_strategy, Static_AssetSelector, Static_AssetSorter)
    {
        // This must come after the chained constructor has set self, because SetWeakGCHandle
        // throws when self is zero. A Weak handle type is requested so the handle given to native
        // code does not by itself keep this wrapper alive.
        mWeakHandle = GCHandleReferenceCounter.Retain(this, GCHandleType.Weak, 1);
        SetWeakGCHandle(mWeakHandle);
    }

    /// <summary>
    /// Stays zero for objects built through the internal pointer constructor. OnDispose releases
    /// whatever it holds.
    /// </summary>
    private IntPtr mWeakHandle = IntPtr.Zero;

    /// <summary>
    /// Hands a weak handle to native code. It is protected so a derived class that uses the
    /// protected constructor can register one itself.
    /// </summary>
    protected void SetWeakGCHandle(

        /*IntPtr*/ IntPtr i_weakHandle)
    {

        // Guard shared by the wrappers that pass self to native code. After CloseHandle, or if
        // construction returned zero, it throws instead of passing a zero native pointer.
        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        AssetManagerAdapter_SetWeakGCHandle((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_weakHandle/*IntPtr*/);
    }

    /// <summary>
    /// Passes the settings' native pointer and wraps the native Result, or returns null when native
    /// code returns no Result pointer.
    /// </summary>
    public Manhattan.Result Initialize(Manhattan.Settings i_settings)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_Initialize((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_settings.GetCPlusPlusInstance()/*SettingsAdapter*/);
        // A zero pointer maps to null rather than an empty Result, so callers must test for null
        // before reading it.
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Result r_wrapperInstance = new Manhattan.Result(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Overload that also passes an InstallationMethod value and the metadata's native pointer. The
    /// same null mapping applies.
    /// </summary>
    public Manhattan.Result Initialize(

        /*InstallationMethod*/ InstallationMethod i_installationMethod,

        Manhattan.Settings i_settings,

        Manhattan.MetaData i_metaData)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_Initialize0((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_installationMethod/*InstallationMethod*/,

                                i_settings.GetCPlusPlusInstance()/*SettingsAdapter*/,

                                i_metaData.GetCPlusPlusInstance()/*MetaDataAdapter*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Result r_wrapperInstance = new Manhattan.Result(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Sends the URL string to the native object and wraps its Result, or returns null for a zero
    /// return.
    /// </summary>
    public Manhattan.Result UpdatePandoraURL(

        /*String*/ String i_pandoraUrl)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_UpdatePandoraURL((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_pandoraUrl/*String*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Result r_wrapperInstance = new Manhattan.Result(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Calls native Terminate but leaves self in place, so the object can still be queried, for
    /// example through IsTerminated, until it is disposed.
    /// </summary>
    public void Terminate()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        AssetManagerAdapter_Terminate((this as INativeReference).Self/*AssetManagerAdapter*/);
    }

    /// <summary>
    /// The native bool is marshaled as a single byte (U1), matching a C++ bool rather than a
    /// four-byte Win32 BOOL. IsCheckingUpdate and IsTerminated use the same marshaling.
    /// </summary>
    public bool IsInitialized()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        bool returnValue = default(bool);
        returnValue = AssetManagerAdapter_IsInitialized((this as INativeReference).Self/*AssetManagerAdapter*/);

        return returnValue;
    }

    public bool IsCheckingUpdate()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        bool returnValue = default(bool);
        returnValue = AssetManagerAdapter_IsCheckingUpdate((this as INativeReference).Self/*AssetManagerAdapter*/);

        return returnValue;
    }

    public bool IsTerminated()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        bool returnValue = default(bool);
        returnValue = AssetManagerAdapter_IsTerminated((this as INativeReference).Self/*AssetManagerAdapter*/);

        return returnValue;
    }

    /// <summary>
    /// Reads a version from this native instance, unlike the static GetProtocolVersion, which needs
    /// no instance.
    /// </summary>
    public uint GetVersion()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        uint returnValue = default(uint);
        returnValue = AssetManagerAdapter_GetVersion((this as INativeReference).Self/*AssetManagerAdapter*/);

        return returnValue;
    }

    /// <summary>
    /// Passes the new strategy as its native pointer. The managed side keeps no reference to the
    /// strategy object.
    /// </summary>
    public Manhattan.Result SetStrategy(

        Manhattan.AssetManagerStrategy i_value)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_SetStrategy((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_value.GetCPlusPlusInstance()/*AssetManagerStrategyAdapter*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Result r_wrapperInstance = new Manhattan.Result(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Handle-level lookup behind the public GetAsset. The caller owns i_selectorDelegateGCHandle
    /// and must keep it valid for the whole call.
    /// </summary>
    protected Manhattan.Asset GetAsset(

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_GetAsset((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_selectorDelegateGCHandle/*IntPtr*/);
        // Zero means native code returned no asset, and the public GetAsset passes this null
        // straight through.
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Asset r_wrapperInstance = new Manhattan.Asset(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Handle-level variant behind GetAssets(AssetSelector), with the same null-on-zero mapping.
    /// </summary>
    protected Manhattan.AssetSet GetAssets(

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_GetAssets((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_selectorDelegateGCHandle/*IntPtr*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.AssetSet r_wrapperInstance = new Manhattan.AssetSet(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Two-handle variant that calls the native GetAssets0 entry point with the selector and sorter
    /// handles.
    /// </summary>
    protected Manhattan.AssetSet GetAssets(

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*IntPtr*/ IntPtr i_sorterDelegateGCHandle)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_GetAssets0((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_selectorDelegateGCHandle/*IntPtr*/,

                                i_sorterDelegateGCHandle/*IntPtr*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.AssetSet r_wrapperInstance = new Manhattan.AssetSet(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Handle-level installation call. The strategy's native pointer and the selector handle go to
    /// native code unchanged, and the public overloads do not release that handle afterwards.
    /// </summary>
    protected Manhattan.Installation CreateInstallation(

        /*SchedulingPolicy*/ SchedulingPolicy i_schedulingPolicy,

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        Manhattan.InstallationStrategy i_installationStrategy)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_CreateInstallation((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_schedulingPolicy/*SchedulingPolicy*/,

                                i_selectorDelegateGCHandle/*IntPtr*/,

                                i_installationStrategy.GetCPlusPlusInstance()/*InstallationStrategyAdapter*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Installation r_wrapperInstance = new Manhattan.Installation(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Same as above, plus the settings' native pointer, through the CreateInstallation0 entry
    /// point.
    /// </summary>
    protected Manhattan.Installation CreateInstallation(

        /*SchedulingPolicy*/ SchedulingPolicy i_schedulingPolicy,

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        Manhattan.InstallationStrategy i_installationStrategy,

        Manhattan.InstallationSettings i_settings)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_CreateInstallation0((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_schedulingPolicy/*SchedulingPolicy*/,

                                i_selectorDelegateGCHandle/*IntPtr*/,

                                i_installationStrategy.GetCPlusPlusInstance()/*InstallationStrategyAdapter*/,

                                i_settings.GetCPlusPlusInstance()/*InstallationSettings*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Installation r_wrapperInstance = new Manhattan.Installation(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Adds a sorter handle and calls the CreateInstallation1 entry point. Neither handle is
    /// released on this path.
    /// </summary>
    protected Manhattan.Installation CreateInstallation(

        /*SchedulingPolicy*/ SchedulingPolicy i_schedulingPolicy,

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*IntPtr*/ IntPtr sorterDelegateGCHandle,

        Manhattan.InstallationStrategy i_installationStrategy)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_CreateInstallation1((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_schedulingPolicy/*SchedulingPolicy*/,

                                i_selectorDelegateGCHandle/*IntPtr*/,

                                sorterDelegateGCHandle/*IntPtr*/,

                                i_installationStrategy.GetCPlusPlusInstance()/*InstallationStrategyAdapter*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Installation r_wrapperInstance = new Manhattan.Installation(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Selector, sorter, strategy and settings together through the CreateInstallation2 entry
    /// point, with the same null mapping.
    /// </summary>
    protected Manhattan.Installation CreateInstallation(

        /*SchedulingPolicy*/ SchedulingPolicy i_schedulingPolicy,

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*IntPtr*/ IntPtr sorterDelegateGCHandle,

        Manhattan.InstallationStrategy i_installationStrategy,

        Manhattan.InstallationSettings i_settings)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_CreateInstallation2((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_schedulingPolicy/*SchedulingPolicy*/,

                                i_selectorDelegateGCHandle/*IntPtr*/,

                                sorterDelegateGCHandle/*IntPtr*/,

                                i_installationStrategy.GetCPlusPlusInstance()/*InstallationStrategyAdapter*/,

                                i_settings.GetCPlusPlusInstance()/*InstallationSettings*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Installation r_wrapperInstance = new Manhattan.Installation(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Handle-level uninstallation call. The public overload releases the handle once this returns.
    /// </summary>
    protected Manhattan.Uninstallation CreateUninstallation(

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_CreateUninstallation((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_selectorDelegateGCHandle/*IntPtr*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Uninstallation r_wrapperInstance = new Manhattan.Uninstallation(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Two-handle uninstallation through the CreateUninstallation0 entry point.
    /// </summary>
    protected Manhattan.Uninstallation CreateUninstallation(

        /*IntPtr*/ IntPtr i_selectorDelegateGCHandle,

        /*IntPtr*/ IntPtr i_sorterDelegateGCHandle)
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_CreateUninstallation0((this as INativeReference).Self/*AssetManagerAdapter*/,

                                i_selectorDelegateGCHandle/*IntPtr*/,

                                i_sorterDelegateGCHandle/*IntPtr*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Uninstallation r_wrapperInstance = new Manhattan.Uninstallation(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Pause, Resume, CancelAll, CheckUpdate and CleanUp all share one shape: guard self, call
    /// native code, then wrap a non-zero pointer in a Result or return null.
    /// </summary>
    public Manhattan.Result Pause()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_Pause((this as INativeReference).Self/*AssetManagerAdapter*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Result r_wrapperInstance = new Manhattan.Result(returnValue);


        return r_wrapperInstance;
    }

    public Manhattan.Result Resume()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_Resume((this as INativeReference).Self/*AssetManagerAdapter*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Result r_wrapperInstance = new Manhattan.Result(returnValue);


        return r_wrapperInstance;
    }

    public Manhattan.Result CancelAll()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_CancelAll((this as INativeReference).Self/*AssetManagerAdapter*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Result r_wrapperInstance = new Manhattan.Result(returnValue);


        return r_wrapperInstance;
    }

    public Manhattan.Result CheckUpdate()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_CheckUpdate((this as INativeReference).Self/*AssetManagerAdapter*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Result r_wrapperInstance = new Manhattan.Result(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Returns the native count directly as a ulong. No null mapping applies, because the result is
    /// a value, not a pointer.
    /// </summary>
    public ulong ComputeRequiredDiskSpace()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        ulong returnValue = default(ulong);
        returnValue = AssetManagerAdapter_ComputeRequiredDiskSpace((this as INativeReference).Self/*AssetManagerAdapter*/);

        return returnValue;
    }

    public Manhattan.Result CleanUp()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        IntPtr returnValue = default(IntPtr);
        returnValue = AssetManagerAdapter_CleanUp((this as INativeReference).Self/*AssetManagerAdapter*/);
        if (returnValue == IntPtr.Zero) { return null; };

        Manhattan.Result r_wrapperInstance = new Manhattan.Result(returnValue);


        return r_wrapperInstance;
    }

    /// <summary>
    /// Native update with no result. Only the self guard runs on the managed side.
    /// </summary>
    public void Update()
    {

        if ((this as INativeReference).Self == IntPtr.Zero)
        {
            throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
        }

        AssetManagerAdapter_Update((this as INativeReference).Self/*AssetManagerAdapter*/);
    }

    /// <summary>
    /// Raw pointer to the native object. Zero means it was never constructed or has already been
    /// destroyed.
    /// </summary>
    [DoNotSerialize]
    private IntPtr self;

    /// <summary>
    /// Wraps an existing native pointer without allocating callback handles or a weak handle, so
    /// mWeakHandle stays zero for such objects.
    /// </summary>
    internal AssetManager(IntPtr _self)
    {
        InitSelf(_self);
    }

    /// <summary>
    /// Raised only on the Dispose path, never from the finalizer, because disposing is false there.
    /// </summary>
    protected event System.Action Disposing;

    /// <summary>
    /// Sets self. Both the internal constructor and ConstructNative go through here.
    /// </summary>
    internal void InitSelf(IntPtr _self)
    {
        self = _self;
    }

    /// <summary>
    /// Internal accessor for self, the same form this class calls on Settings, MetaData and the
    /// strategy objects to get their native pointers.
    /// </summary>
    internal IntPtr GetCPlusPlusInstance()
    {
        return self;
    }

    /// <summary>
    /// Set at the end of Dispose2, so later Dispose calls do nothing.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Destroys the native object, then frees the two delegate handles. The order matters: native
    /// code may hold the callback function pointers until it is destroyed, so the delegates must
    /// stay reachable until then.
    /// </summary>
    private void CloseHandle()
    {

        // Zero means there is no native object to destroy.
        if (self != IntPtr.Zero)
        {

            AssetManagerAdapter_Destruct(self);
            // Zeroing self makes every guarded wrapper throw from now on.
            self = IntPtr.Zero;
            if (m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction.IsAllocated) { m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction.Free(); };
            if (m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction.IsAllocated) { m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction.Free(); };

        }
    }

    /// <summary>
    /// Runs cleanup with disposing set to true, then tells the garbage collector the finalizer is
    /// no longer needed.
    /// </summary>
    void IDisposable.Dispose()
    {
        Dispose2(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Forwards to the explicit interface implementation, so both ways of disposing share one body.
    /// </summary>
    public void Dispose()
    {
        (this as IDisposable).Dispose();
    }

    /// <summary>
    /// Releases the weak handle given to native code in the public constructor. It runs before
    /// CloseHandle, so the release happens while the native object still exists.
    /// </summary>
    private void OnDispose(bool disposing)
    {
        // mWeakHandle is set by the public constructor.
        GCHandleReferenceCounter.Release(mWeakHandle);
        // Cleared so a later call does not release the same handle again.
        mWeakHandle = IntPtr.Zero;
    }

    /// <summary>
    /// Shared cleanup for Dispose and the finalizer. With disposing false, only the weak-handle
    /// release and the native destruction run, and subscribers are not notified.
    /// </summary>
    protected virtual void Dispose2(bool disposing)
    {

        if (!disposed)
        {

            // OnDispose runs first, before the Disposing event and before the native object is
            // destroyed.
            OnDispose(disposing);

            if (disposing)
            {

                // Copied to a local so a subscriber that unsubscribes during the check cannot null
                // the field between the test and the invoke.
                var handler = Disposing;

                if (handler != null)
                {
                    handler();
                }

            }

            // Runs on both the dispose and finalizer paths, so native memory is reclaimed even if
            // Dispose is never called.
            CloseHandle();

            disposed = true;
        }
    }

    /// <summary>
    /// Finalizer fallback. It reaches Dispose2 only if Dispose was never called, since Dispose
    /// suppresses finalization.
    /// </summary>
    ~AssetManager()
    {
        Dispose2(false);
    }

    /// <summary>
    /// Keeps the selector callback delegate reachable while native code may call it. Allocated in
    /// ConstructNative and freed in CloseHandle after native destruction.
    /// </summary>
    private System.Runtime.InteropServices.GCHandle m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSelectorFunction;

    /// <summary>
    /// Sorter counterpart of the field above, with the same lifetime.
    /// </summary>
    private System.Runtime.InteropServices.GCHandle m_gcHandle_AssetManagerAdapterAssetManagerStrategy_AssetSelectorFunction_AssetSorterFunction_AssetManager_AssetSorterFunction;

    /// <summary>
    /// Reads a NUL-terminated ANSI string from the pointer native code returns.
    /// Marshal.PtrToStringAnsi returns null for a zero pointer, so this method can return null. The
    /// pointer is not freed here.
    /// </summary>
    public static String GetDLCRootFolder()
    {
        String returnValue = null;
        returnValue = Marshal.PtrToStringAnsi(AssetManagerAdapter_GetDLCRootFolder());

        return returnValue;
    }

    /// <summary>
    /// Protocol number taken straight from native code, with no instance needed.
    /// </summary>
    public static uint GetProtocolVersion()
    {
        uint returnValue = 0;
        returnValue = AssetManagerAdapter_GetProtocolVersion();

        return returnValue;
    }

    /// <summary>
    /// Raw single-call form of GetCacheFolder. The caller supplies the buffer and its capacity and
    /// must interpret the snprintf-style count itself; there is no retry.
    /// </summary>
    internal static int GetCacheFolder([MarshalAs(UnmanagedType.LPStr)] StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity)
    {

        int returnValue = 0;
        returnValue = AssetManagerAdapter_GetCacheFolder(o_stringBuilder, i_stringBuilderCapacity);

        return returnValue;
    }

    /// <summary>
    /// Raw single-call form for the documents folder, with the same contract as above.
    /// </summary>
    internal static int GetDocumentsFolder([MarshalAs(UnmanagedType.LPStr)] StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity)
    {

        int returnValue = 0;
        returnValue = AssetManagerAdapter_GetDocumentsFolder(o_stringBuilder, i_stringBuilderCapacity);

        return returnValue;
    }

    /// <summary>
    /// Raw single-call form for a file type's extension, with the same contract as the two above.
    /// </summary>
    internal static int GetFileTypeExtension(FileType i_fileType, [MarshalAs(UnmanagedType.LPStr)] StringBuilder o_stringBuilder, UInt64 i_stringBuilderCapacity)
    {

        int returnValue = 0;
        returnValue = AssetManagerAdapter_GetFileTypeExtension(i_fileType, o_stringBuilder, i_stringBuilderCapacity);

        return returnValue;
    }
}
}
