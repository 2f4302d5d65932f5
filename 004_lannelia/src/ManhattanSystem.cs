/*
 * Wraps a native asset and package manager object, which the base class holds as a pointer, so
 * that managed code can query it and drive it. Each public method or property passes that pointer
 * to a Cdecl import from nativeengine.dll and converts the result: native ANSI strings become
 * managed strings, and a zero pointer becomes null. Asset queries take managed delegates, put each
 * one in a GCHandle and hand native code only the handle's IntPtr. The static callbacks with
 * matching signatures turn such an IntPtr back into the delegate and invoke it. Delegates
 * registered with native code are stored in static fields so they stay reachable while native code
 * holds them.
 */
using System;
using System.Runtime.InteropServices;

using reactor;

namespace lannelia
{
	/// <summary>Package asset management system interface.</summary>
	public class ManhattanSystem : OnlineSystem
	{
    ////////////////////////////////
    // Helpers
    ////////////////////////////////
    public bool IsActive(Asset asset){return asset.IsActive;}
    public bool IsMandatory(Asset asset){return asset.IsMandatory;}
    /// <summary>
    /// Selector that accepts every asset, for queries that should return the whole collection.
    /// </summary>
    public bool All(Asset asset){return true;}

    /// <summary>
    /// Strict "lhs orders before rhs" test where Index 0 marks an asset outside the TOC. TOC assets
    /// come first in ascending Index, and two non-TOC assets never order before each other. For
    /// example, (3, 0) gives true, (0, 3) gives false, (0, 0) gives false and (2, 5) gives true.
    /// </summary>
    public bool TOCAssetSorter(Asset lhs, Asset rhs)
    {
      if (rhs.Index == 0)                 // rhs is not part of TOC
        return lhs.Index != 0;            // lhs valid means to order
      if (lhs.Index == 0)                 // lhs is not part of TOC but rhs is
        return false;                     // just wait and see :)

      // Both assets are in the TOC, so the lower Index goes first.
      return lhs.Index < rhs.Index;
    }

    /// <summary>
    /// del is handed back unchanged to PopulateSettingsCallback, so it must be a GCHandle IntPtr
    /// wrapping an Action&lt;ManhattanInitSettings&gt;. The caller keeps that handle allocated,
    /// because the callback never frees it.
    /// </summary>
    public void RegisterPopulateSettingsCallback(IntPtr del)
    {
      // Binds the static PopulateSettingsCallback as the native callback, so this instance's
      // private overload stores it in a static field and registers it.
      RegisterPopulateSettingsCallback(PopulateSettingsCallback, del);
    }

    // GetAsset
		public Asset GetAsset(Func<Asset, bool> selector)
    {
      // The handle keeps the selector reachable while only its IntPtr sits on the native side.
      // It is freed once the native call returns.
      GCHandle h = GCHandle.Alloc(selector);
      // The finally block frees the handle even if the native call throws. The private overload
      // returns null when native code finds no match.
      try { return GetAsset(GCHandle.ToIntPtr(h)); }
      finally { h.Free(); }
    }

    // GetAssets
    public AssetSet GetAssets(Func<Asset, bool> selector)
    {
      // Same handle pattern as GetAsset, except that the native result is wrapped as an AssetSet.
      GCHandle h = GCHandle.Alloc(selector);
      try { return GetAssets(GCHandle.ToIntPtr(h)); }
      finally { h.Free(); }
    }

    // GetAssets with sorter
    public AssetSet GetAssets(Func<Asset, bool> selector, Func<Asset, Asset, bool> sorter)
    {
      // Each delegate needs its own handle. Both handles are freed once the native call returns.
      GCHandle hSelector = GCHandle.Alloc(selector);
      // Allocated after hSelector. If this Alloc throws, the try block is never entered and
      // hSelector is not freed.
      GCHandle hSorter =GCHandle.Alloc(sorter);

      // Both IntPtrs go to the two-delegate native overload (GetAssets0).
      try { return GetAssets(GCHandle.ToIntPtr(hSelector), GCHandle.ToIntPtr(hSorter)); }
      finally { hSelector.Free(); hSorter.Free(); }
    }

    // GetPackageInstaller
    public PackageInstaller GetPackageInstaller(Func<Asset, bool> selector, Func<Asset, Asset, bool> sorter)
    {
      // These handles follow the same ownership rule as in GetAssets: the installer's assets are
      // selected and sorted during the call, so both are freed once it returns.
      GCHandle hSelector = GCHandle.Alloc(selector);
      GCHandle hSorter =GCHandle.Alloc(sorter);

      // A zero native result comes back as null rather than as an installer with no assets.
      try { return GetPackageInstaller(GCHandle.ToIntPtr(hSelector), GCHandle.ToIntPtr(hSorter)); }
      finally { hSelector.Free(); hSorter.Free(); }
    }

    ////////////////////////////////
    // Callbacks
    ////////////////////////////////

    // Asset selector
    [MonoPInvokeCallback(typeof(AssetSelectorSignature))]
    public static bool AssetSelectorCallback(System.IntPtr i_candidate, System.IntPtr del)
    {
      // Wraps the native candidate pointer in a managed Asset for the selector to inspect.
      Asset candidate = new Asset(i_candidate);
      GCHandle h = GCHandle.FromIntPtr(del);
      // The handle must wrap a Func<Asset, bool>. Any other target makes the as-cast yield null,
      // and the call below then throws NullReferenceException.
      Func<Asset, bool> fn = (h.Target as Func<Asset, bool>);

      // The managed selector's answer is returned unchanged to native code.
      bool res = fn(candidate);

      // The handle is not freed here, since native code may invoke the selector once per
      // candidate. The code that allocated it frees it.
      return res;
    }

    // PopulateSettings
    [MonoPInvokeCallback(typeof(PopulateSettingsSignature))]
    public static void PopulateSettingsCallback(System.IntPtr rawSettings, System.IntPtr del)
    {
      // Wraps the raw native settings pointer, so the delegate can fill in the settings through
      // the managed type.
      ManhattanInitSettings settings = new ManhattanInitSettings(rawSettings);

      GCHandle h = GCHandle.FromIntPtr(del);
      // The handle must wrap an Action<ManhattanInitSettings>. With any other target the as-cast
      // yields null and the invocation throws.
      Action<ManhattanInitSettings> fn = (h.Target as Action<ManhattanInitSettings>);

      fn(settings);
      // Do not free the GCHandle as it may be required more than once.
    }

    // AssetSorter
    [MonoPInvokeCallback(typeof(AssetSorterSignature))]
    public static bool AssetSorterCallback(System.IntPtr i_first, System.IntPtr i_second, System.IntPtr del)
    {
      // Both native pointers are wrapped in managed Assets before the comparison.
      Asset first = new Asset(i_first);
      Asset second = new Asset(i_second);
      // del must wrap a Func<Asset, Asset, bool>. Like in AssetSelectorCallback, it is not freed
      // here, since a sort performs many comparisons.
      GCHandle h = GCHandle.FromIntPtr(del);
      Func<Asset, Asset, bool> fn = (h.Target as Func<Asset, Asset, bool>);

      // Hands back the managed sorter's ordering result, for example TOCAssetSorter's, unchanged.
      bool res = fn(first, second);

      return res;
    }

    ////////////////////////////////
    // Constructors
    ////////////////////////////////
    public ManhattanSystem(IntPtr _self) : base(_self)
    {
    }

    /// <summary>
    /// The native object pointer taken from the base class through INativeReference. Every instance
    /// import below receives it as its first argument.
    /// </summary>
    private IntPtr Self
    {
      get { return ((INativeReference)this).Self; }
    }

    ////////////////////////////////
    // Methods
    ////////////////////////////////
    public ResultCode UpdatePandoraURL(string pandoraUrl)
    {
			// The URL is marshalled as an ANSI string by the default DllImport character set.
			return ManhattanSystem_UpdatePandoraURL(Self, pandoraUrl);
    }

    public string GetFileTypeExtension(FileType type)
    {
			// PtrToStringAnsi copies the native zero-terminated string into a new managed string,
			// and gives null if native code returns a zero pointer. The native buffer itself is
			// not released here.
			return Marshal.PtrToStringAnsi(ManhattanSystem_GetFileTypeExtension(Self, type));
    }

    public void SetFileTypeExtension(FileType type, string value)
    {
			// value goes to native code as an ANSI string, like the URL in UpdatePandoraURL.
			ManhattanSystem_SetFileTypeExtension(Self, type, value);
    }

    public void Terminate()
    {
			// Forwards to native code without touching any managed state. Afterwards IsTerminated
			// reports the native object's state.
			ManhattanSystem_Terminate(Self);
    }

    public ResultCode PauseDLC()
    {
      // PauseDLC, ResumeDLC and CancelAll only forward the call and return the native ResultCode
      // unchanged. No error is turned into an exception.
      return ManhattanSystem_PauseDLC(Self);
    }

    public ResultCode ResumeDLC()
    {
      return ManhattanSystem_ResumeDLC(Self);
    }

    public ResultCode CancelAll()
    {
      return ManhattanSystem_CancelAll(Self);
    }

    public ResultCode CheckUpdate()
    {
			return ManhattanSystem_CheckUpdate(Self);
    }

    public ResultCode CleanUp()
    {
			return ManhattanSystem_CleanUp(Self);
    }

    public ulong ComputeRequiredDiskSpace()
    {
			// The native result is an unsigned 64-bit value, so sizes beyond 4 GB fit without
			// truncation.
			return ManhattanSystem_ComputeRequiredDiskSpace(Self);
    }

    // Register Delegates
    public void RegisterAssetSelectorCallback(ManhattanSystem.AssetSelectorSignature cb)
    {
			// The marshaller hands native code only a function pointer, so the static field is
			// what keeps cb from being collected. The field is shared by all instances, so the
			// latest registration replaces the kept delegate.
			s_RegisterAssetSelectorCallbackAssetSelectorSignature_ManhattanSystem_AssetSelectorSignature = cb;
			ManhattanSystem_RegisterAssetSelectorCallback(Self, cb);
    }

    public void RegisterAssetSorterCallback(ManhattanSystem.AssetSorterSignature cb)
    {
			s_RegisterAssetSorterCallbackAssetSorterSignature_ManhattanSystem_AssetSorterSignature = cb;
			ManhattanSystem_RegisterAssetSorterCallback(Self, cb);
    }

    /// <summary>
    /// Static and takes no Self, so the callback applies to the native library as a whole rather
    /// than to one instance.
    /// </summary>
    public static void SetGetInstallFolderCallback(ManhattanSystem.ReturnStringSignature cb)
    {
			// Kept in a static field for the same reason as the selector callback. A later call
			// replaces the stored delegate.
			s_SetGetInstallFolderCallbackReturnStringSignature_ManhattanSystem_ReturnStringSignature = cb;
			ManhattanSystem_SetGetInstallFolderCallback(cb);
    }

    public static void SetGetTempFolderCallback(ManhattanSystem.ReturnStringSignature cb)
    {
			s_SetGetTempFolderCallbackReturnStringSignature_ManhattanSystem_ReturnStringSignature = cb;
			ManhattanSystem_SetGetTempFolderCallback(cb);
    }

    // RegisterPopulateSettingsCallback
    private void RegisterPopulateSettingsCallback(ManhattanSystem.PopulateSettingsSignature cb, System.IntPtr del)
    {
			// Holds the callback. del is passed through to native code as an opaque value and is
			// not stored here.
			s_RegisterPopulateSettingsCallbackPopulateSettingsSignature_System_IntPtr_ManhattanSystem_PopulateSettingsSignature = cb;
			ManhattanSystem_RegisterPopulateSettingsCallback(Self, cb, del);
    }

    // GetAsset
    private Asset GetAsset(System.IntPtr del)
    {
			System.IntPtr _unity_result;
			// del reaches native code as an opaque pointer, to be passed back to a selector
			// callback.
			_unity_result = ManhattanSystem_GetAsset(Self, del);
			// A zero pointer means native code found no asset, and callers see that as null.
			if (_unity_result == System.IntPtr.Zero)
				return null;
			return new Asset(_unity_result);
    }

    // GetAssets
    private AssetSet GetAssets(System.IntPtr del)
    {
      System.IntPtr _unity_result;
			_unity_result = ManhattanSystem_GetAssets(Self, del);
			if (_unity_result == System.IntPtr.Zero)
				return null;
			return new AssetSet(_unity_result);
    }

    // GetAssets with sorter
    private AssetSet GetAssets(System.IntPtr delSelect, System.IntPtr delSort)
    {
      System.IntPtr _unity_result;
			// GetAssets0 is the native overload that takes both a selector handle and a sorter
			// handle.
			_unity_result = ManhattanSystem_GetAssets0(Self, delSelect, delSort);
			if (_unity_result == System.IntPtr.Zero)
				return null;
			return new AssetSet(_unity_result);
    }

    // GetPackageInstaller
    private PackageInstaller GetPackageInstaller(System.IntPtr delSelect, System.IntPtr delSort)
    {
      System.IntPtr _unity_result;
			_unity_result = ManhattanSystem_GetPackageInstaller(Self, delSelect, delSort);
			if (_unity_result == System.IntPtr.Zero)
				return null;
			// Wraps the native installer pointer. Each call creates a new managed wrapper.
			return new PackageInstaller(_unity_result);
    }

		////////////////////////////////
		// Properties
		////////////////////////////////

    public bool IsCheckingUpdate
    {
      get
      {
			  // Read from native code on every access, with nothing cached.
			  return ManhattanSystem_GetIsCheckingUpdate(Self);
      }
    }

    public string DocumentsFolder
    {
      get
      {
			  // Null when native code returns a zero pointer, otherwise a fresh copy of the ANSI
			  // path.
			  return Marshal.PtrToStringAnsi(ManhattanSystem_GetDocumentsFolder(Self));
      }
    }

    public bool IsTerminated
    {
      get
      {
			  return ManhattanSystem_GetIsTerminated(Self);
      }
    }

    public uint Version
    {
      get
      {
			  return ManhattanSystem_GetVersion(Self);
      }
    }

    public string DLCRootFolder
    {
      get
      {
			  // Converted like DocumentsFolder: a fresh managed copy on every read.
			  return Marshal.PtrToStringAnsi(ManhattanSystem_GetDLCRootFolder(Self));
      }
    }

    public uint ProtocolVersion
    {
      get
      {
			  return ManhattanSystem_GetProtocolVersion(Self);
      }
    }

    public bool Initialized
    {
      get
      {
			  return ManhattanSystem_GetInitialized(Self);
      }
    }

    public string CacheFolder
    {
      get
      {
			  // Converted like the other folder properties.
			  return Marshal.PtrToStringAnsi(ManhattanSystem_GetCacheFolder(Self));
      }
    }

    ////////////////////////////////
    // Enum
    ////////////////////////////////

    public enum SchedulePolicies
    {
      PUSH_BACK,
      PUSH_FRONT,
      PUSH_NEXT
    }

    /// <summary>
    /// The members take implicit values from 0 (OK) to 73 (ErrorJWeb) and are matched to native
    /// return codes by position. Inserting, removing or reordering a member shifts every value
    /// after it.
    /// </summary>
    public enum ResultCode
    {
      OK,
      ErrorInternal,
      ErrorObtainingContext,
      ErrorInvalidParameter,
      pausingHandler,
      ErrorInterruptsNotSupportedOnODR,
      ErrorInvalidClientId,
      ErrorInvalidPandoraURL,
      ErrorNotInitialized,
      ErrorInitializationFailed,
      ErrorInitializationInProgress,
      ErrorAlreadyInitialized,
      ErrorCheckUpdateInProgress,
      ErrorCombinedMetaDataFileMissing,
      ErrorInvalidMetaData,
      ErrorInvalidMetaDataForGameVersion,
      ErrorUpdatingMetaData,
      ErrorDownloadingMetaData,
      ErrorMissingIndex,
      ErrorInvalidIndex,
      ErrorInvalidTOC,
      ErrorInvalidHashFile,
      ErrorInvalidAsset,
      ErrorForbidden,
      ErrorAssetNotFoundOnServer,
      ErrorDownloadingAsset,
      ErrorInstallingAsset,
      ErrorDecompressingAsset,
      ErrorValidatingChunk,
      ErrorInvalidAssetData,
      ErrorInstallationInProgress,
      ErrorDeletionInProgress,
      ErrorAlreadyUninstalled,
      ErrorDeletingAsset,
      ErrorInvalidInput,
      ErrorInvalidAssetSet,
      ErrorInstallingAssetSet,
      ErrorEmptyAssetSet,
      ErrorDuplicateAsset,
      ErrorInstallationCancelled,
      ErrorDeletingAssetSet,
      ErrorInvalidInstallation,
      ErrorInvalidUninstallation,
      ErrorNotStarted,
      ErrorAlreadyStarted,
      ErrorFinished,
      ErrorAlreadyPaused,
      ErrorAlreadySubscribed,
      ErrorNotSubscribed,
      ErrorSerializing,
      ErrorDecompressing,
      ErrorDecompressingInvalidData,
      ErrorDecompressingAllocatingMemory,
      ErrorDecompressingInvalidCRC,
      ErrorDecompressingUnsupported,
      ErrorDecompressingInvalidParameter,
      ErrorDecompressingInputEOF,
      ErrorDecompressingOutputEOF,
      ErrorDecompressingReading,
      ErrorDecompressingWriting,
      ErrorDecompressingProgress,
      ErrorDecompressingFail,
      ErrorDecompressingThread,
      ErrorDecompressingInvalidArchive,
      ErrorDecompressingMissingArchive,
      ErrorFileDoesNotExist,
      ErrorOutOfSpace,
      ErrorReadingFile,
      ErrorWritingFile,
      ErrorNoConnection,
      ErrorSlowConnection,
      ErrorLocatingService,
      ErrorJAsync,
      ErrorJWeb
    }

    /// <summary>
    /// Passed straight to native code as its integer value (First is 0, MetaData is 4), so the
    /// order must match the native enum.
    /// </summary>
    public enum FileType
    {
      First, FullDownload, Decompressed, Installed, MetaData
    }

    ////////////////////////////////
		// Definition of delegate signatures
		////////////////////////////////
    public delegate void PopulateSettingsSignature(System.IntPtr settings, System.IntPtr del);
    /// <summary>
    /// del is the GCHandle IntPtr that was given to native code with the query, which
    /// AssetSelectorCallback turns back into the managed selector.
    /// </summary>
    public delegate bool AssetSelectorSignature(System.IntPtr i_candidate, System.IntPtr del);
    public delegate bool AssetSorterSignature(System.IntPtr i_first, System.IntPtr i_second, System.IntPtr del);
    /// <summary>
    /// Takes no arguments and no context pointer, which fits the static, instance-free registration
    /// of the folder callbacks.
    /// </summary>
    public delegate string ReturnStringSignature();

    ////////////////////////////////
    // Fields to keep delegates alive
    ////////////////////////////////
    static AssetSelectorSignature s_RegisterAssetSelectorCallbackAssetSelectorSignature_ManhattanSystem_AssetSelectorSignature;
    /// <summary>
    /// Like the other fields in this group, written only by its registration method and never read;
    /// it exists only to hold a reference.
    /// </summary>
    static AssetSorterSignature s_RegisterAssetSorterCallbackAssetSorterSignature_ManhattanSystem_AssetSorterSignature;
    static ReturnStringSignature s_SetGetInstallFolderCallbackReturnStringSignature_ManhattanSystem_ReturnStringSignature;
    static ReturnStringSignature s_SetGetTempFolderCallbackReturnStringSignature_ManhattanSystem_ReturnStringSignature;
    static PopulateSettingsSignature s_RegisterPopulateSettingsCallbackPopulateSettingsSignature_System_IntPtr_ManhattanSystem_PopulateSettingsSignature;

    ////////////////////////////////
		// Native methods imports
		////////////////////////////////
    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern uint ManhattanSystem_GetProtocolVersion(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern uint ManhattanSystem_GetVersion(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern /*zstring*/System.IntPtr ManhattanSystem_GetDLCRootFolder(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern /*zstring*/System.IntPtr ManhattanSystem_GetCacheFolder(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern /*zstring*/System.IntPtr ManhattanSystem_GetDocumentsFolder(/*lannelia::ManhattanSystem**/System.IntPtr self);

    /// <summary>
    /// U1 marshals the native return as a single byte, matching a one-byte C++ bool, instead of the
    /// default four-byte BOOL.
    /// </summary>
    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool ManhattanSystem_GetInitialized(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool ManhattanSystem_GetIsCheckingUpdate(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool ManhattanSystem_GetIsTerminated(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern ResultCode ManhattanSystem_UpdatePandoraURL(/*lannelia::ManhattanSystem**/ System.IntPtr self, /*zstring*/ string pandoraUrl);

    /// <summary>
    /// Returns a pointer to a native string, which GetFileTypeExtension copies with
    /// PtrToStringAnsi.
    /// </summary>
    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern /*zstring*/System.IntPtr ManhattanSystem_GetFileTypeExtension(/*lannelia::ManhattanSystem**/System.IntPtr self, /*lannelia::ManhattanSystem::FileType*/ FileType type);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern void ManhattanSystem_SetFileTypeExtension(/*lannelia::ManhattanSystem**/System.IntPtr self, /*lannelia::ManhattanSystem::FileType*/ FileType type, /*zstring*/ string value);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern void ManhattanSystem_Terminate(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern ResultCode ManhattanSystem_PauseDLC(/*lannelia::ManhattanSystem**/ System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern ResultCode ManhattanSystem_ResumeDLC(/*lannelia::ManhattanSystem**/ System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern ResultCode ManhattanSystem_CancelAll(/*lannelia::ManhattanSystem**/ System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern ResultCode ManhattanSystem_CheckUpdate(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern ResultCode ManhattanSystem_CleanUp(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern /*unsigned long long*/ulong ManhattanSystem_ComputeRequiredDiskSpace(/*lannelia::ManhattanSystem**/System.IntPtr self);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern void ManhattanSystem_RegisterAssetSelectorCallback(/*lannelia::ManhattanSystem**/System.IntPtr self, /*lannelia::AssetSelectorSignature*/ AssetSelectorSignature cb);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern void ManhattanSystem_RegisterAssetSorterCallback(/*lannelia::ManhattanSystem**/System.IntPtr self, /*lannelia::AssetSorterSignature*/ AssetSorterSignature cb);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern void ManhattanSystem_SetGetInstallFolderCallback(/*lannelia::ReturnStringSignature*/ ReturnStringSignature cb);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern void ManhattanSystem_SetGetTempFolderCallback(/*lannelia::ReturnStringSignature*/ ReturnStringSignature cb);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern void ManhattanSystem_RegisterPopulateSettingsCallback(/*lannelia::ManhattanSystem**/System.IntPtr self, /*lannelia::PopulateSettingsSignature*/ PopulateSettingsSignature cb, System.IntPtr del);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern /*lannelia::Asset**/System.IntPtr ManhattanSystem_GetAsset(/*lannelia::ManhattanSystem**/System.IntPtr self, System.IntPtr del);

    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern /*lannelia::AssetSet**/System.IntPtr ManhattanSystem_GetAssets(/*lannelia::ManhattanSystem**/System.IntPtr self, System.IntPtr del);

    /// <summary>
    /// The suffix 0 tells this entry point apart from the one-delegate GetAssets import.
    /// </summary>
    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern /*lannelia::AssetSet**/System.IntPtr ManhattanSystem_GetAssets0(/*lannelia::ManhattanSystem**/System.IntPtr self, System.IntPtr delSelect, System.IntPtr delSort);

    /// <summary>
    /// Returns zero when no installer is produced, which the private wrapper turns into null.
    /// </summary>
    [DllImport("nativeengine.dll" , CallingConvention = CallingConvention.Cdecl)]
    private static extern /*lannelia::PackageInstaller**/System.IntPtr ManhattanSystem_GetPackageInstaller(/*lannelia::ManhattanSystem**/System.IntPtr self, System.IntPtr delSelect, System.IntPtr delSort);
  }

}
