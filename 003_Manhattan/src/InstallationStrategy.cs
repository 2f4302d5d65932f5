/*
 * Connects a native installation adapter to managed subclasses that handle asset download and
 * post-processing events. The public constructor passes eight static callbacks to the native
 * constructor and holds each delegate with a GCHandle. It then registers a weak handle to this
 * object with the native side. When native code raises an event, it passes that weak handle back.
 * The static callback resolves the object, wraps the raw context pointer, calls the matching
 * abstract handler and disposes the wrapper. Disposal, whether explicit or from the finalizer,
 * runs once: it releases the weak handle, destructs the native object and frees the delegate
 * handles.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
    /// <summary>
    /// Subclasses only supply the six event handlers. The native adapter object, the delegate
    /// lifetimes and the handle bookkeeping are managed here. A subclass built with the public
    /// constructor must be disposed, or left to the finalizer, so that the native object is
    /// destructed.
    /// </summary>
    public abstract class InstallationStrategy : IDisposable, INativeReference
    {
        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get
            {
                return self;
            }
        }

        /// <summary>
        /// Native code calls this with the weak handle it was given and receives a new Normal
        /// (strong) handle. This lets the native side keep the managed object alive for as long as
        /// it holds that handle.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr AllocStrongGCHandleFunction(IntPtr i_weakHandle);

        /// <summary>
        /// Takes back a handle produced by AllocStrongGCHandleFunction so that the reference
        /// counter can drop it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FreeGCHandleFunction(IntPtr i_strongHandle);

        /// <summary>
        /// This and each of the following event delegates receive the weak handle that identifies
        /// the managed object, plus a raw pointer to a native context. The static callbacks wrap
        /// that pointer in a managed context object before a handler sees it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnDownloadErrorFunction(IntPtr i_weakHandle, IntPtr i_assetDownloadErrorContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnDownloadStartedFunction(IntPtr i_weakHandle, IntPtr i_assetDownloadStartedContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnInstalledFunction(IntPtr i_weakHandle, IntPtr i_assetInstalledContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnPostProcessErrorFunction(IntPtr i_weakHandle, IntPtr i_assetPostProcessErrorContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnReadyForDownloadFunction(IntPtr i_weakHandle, IntPtr i_assetReadyForDownloadContext);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void OnReadyForPostProcessFunction(IntPtr i_weakHandle, IntPtr i_assetReadyForPostProcessContext);

        /// <summary>
        /// Pointer to the native adapter. It is IntPtr.Zero before construction, and after
        /// CloseHandle has destructed the adapter.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self;

        /// <summary>
        /// Destroys the native adapter. It is only called from CloseHandle, and only while the
        /// pointer is non-zero.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention =  CallingConvention.Cdecl)]
        private static extern void InstallationStrategyAdapter_Destruct(IntPtr self);

        /// <summary>
        /// Builds the native adapter from the eight callback delegates and returns its pointer. The
        /// delegates are marshaled as function pointers, so they must stay reachable for as long as
        /// the native object may call them.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention =  CallingConvention.Cdecl)]
        private static extern IntPtr InstallationStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction(AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnReadyForDownloadFunction i_onReadyForDownloadFunction, OnDownloadErrorFunction i_onDownloadErrorFunction, OnReadyForPostProcessFunction i_onReadyForPostProcessFunction, OnPostProcessErrorFunction i_onPostProcessErrorFunction, OnDownloadStartedFunction i_onDownloadStartedFunction, OnInstalledFunction i_onInstalledFunction);

        /// <summary>
        /// Stores on the native adapter the weak handle that is later passed back to every
        /// callback.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention =  CallingConvention.Cdecl)]
        private static extern void InstallationStrategyAdapter_SetWeakGCHandle(IntPtr self, IntPtr i_weakHandle);

        /// <summary>
        /// The native result is marshaled as a single byte and read as a bool.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention =  CallingConvention.Cdecl)]
        [return : MarshalAs(UnmanagedType.U1)]
        private static extern bool InstallationStrategyAdapter_IsAlreadyOwned(IntPtr self);

        #region Structs (gc handles)
        /// <summary>
        /// Each of these eight handles keeps one callback delegate reachable while the native
        /// adapter exists. ConstructNative allocates them and CloseHandle frees them.
        /// </summary>
        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_AllocStrongGCHandleFunction;

        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_FreeGCHandleFunction;

        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForDownloadFunction;

        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadErrorFunction;

        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForPostProcessFunction;

        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnPostProcessErrorFunction;

        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadStartedFunction;

        private GCHandle m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnInstalledFunction;
        #endregion

        #region Event Disposing

        /// <summary>
        /// Raised only on explicit disposal, never from the finalizer, before the native adapter is
        /// destroyed.
        /// </summary>
        protected event Action Disposing;
        #endregion


        /// <summary>
        /// Wraps an existing native pointer without allocating delegate handles or a weak handle,
        /// so mWeakHandle stays IntPtr.Zero. Disposing this wrapper still destructs the native
        /// object through CloseHandle.
        /// </summary>
        internal InstallationStrategy(IntPtr _self)
        {
            InitSelf(_self);
        }

        /// <summary>
        /// Only overwrites the pointer. Any adapter it previously pointed to is not destructed
        /// here.
        /// </summary>
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }

        internal IntPtr GetCPlusPlusInstance()
        {
            return self;
        }

        /// <summary>
        /// Destructs the native adapter, then frees the delegate handles. The delegates therefore
        /// stay reachable until the native object that holds their function pointers is gone.
        /// </summary>
        private void CloseHandle()
        {
            // A second call finds self already at IntPtr.Zero and does nothing. This makes the
            // method safe to reach from both Dispose and the finalizer paths.
            if (self != IntPtr.Zero) 
            {
                InstallationStrategyAdapter_Destruct(self);
                // Zeroed straight away so that SetWeakGCHandle and IsAlreadyOwned throw instead of
                // passing a dangling pointer.
                self = IntPtr.Zero;

                #region Release GCHandles

                // IsAllocated guards each Free. The handles are default structs when the wrapper
                // came from the pointer constructor, and freeing an unallocated GCHandle throws.
                if (m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_AllocStrongGCHandleFunction.IsAllocated)
                    m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_AllocStrongGCHandleFunction.Free();

                if (m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_FreeGCHandleFunction.IsAllocated)
                    m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_FreeGCHandleFunction.Free();

                if (m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForDownloadFunction.IsAllocated)
                    m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForDownloadFunction.Free();

                if (m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadErrorFunction.IsAllocated)
                    m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadErrorFunction.Free();

                if (m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForPostProcessFunction.IsAllocated)
                    m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForPostProcessFunction.Free();

                if (m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnPostProcessErrorFunction.IsAllocated)
                    m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnPostProcessErrorFunction.Free();

                if (m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadStartedFunction.IsAllocated)
                    m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadStartedFunction.Free();

                if (m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnInstalledFunction.IsAllocated)
                    m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnInstalledFunction.Free();

                #endregion
            }
        }

        /// <summary>
        /// Follows the standard dispose pattern. Explicit disposal runs the full cleanup with
        /// disposing set to true.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose2(true);
            // Finalization is no longer needed once cleanup has run, so the finalizer will not
            // call Dispose2 again.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Public entry point that routes to the explicit interface implementation, so both paths
        /// share one body.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Weak handle registered with the native adapter by the public constructor. It is retained
        /// with a count of 1 and released once in OnDispose.
        /// </summary>
        IntPtr mWeakHandle = IntPtr.Zero;

        /// <summary>
        /// Releases the weak handle taken in the public constructor and clears the field. For a
        /// wrapper built from a raw pointer, it passes IntPtr.Zero to Release.
        /// </summary>
        private void OnDispose(bool disposing)
        {
            GCHandleReferenceCounter.Release(mWeakHandle);
            mWeakHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Set at the end of Dispose2, so repeated Dispose calls, or a later finalizer, skip all
        /// cleanup.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Runs cleanup in this order: weak handle, then the Disposing event, then the native
        /// object and delegate handles. For example, calling Dispose twice runs this body once,
        /// because the second call sees disposed as true.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                // The weak handle is released before the native adapter is destroyed. The adapter
                // still holds the old handle value until CloseHandle runs.
                OnDispose(disposing);

                // Event subscribers are managed objects. On the finalizer path they may already be
                // finalized, so the event is raised only for explicit disposal.
                if (disposing)
                {
                    if (Disposing != null)
                        Disposing();
                }

                // Runs on both paths, so the native adapter is destroyed even when the object is
                // only finalized.
                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Safety net for instances that are never disposed. It skips the Disposing event and the
        /// weak handle release does not depend on it.
        /// </summary>
        ~InstallationStrategy()
        {
            Dispose2(false);
        }

        /// <summary>
        /// Allocates a handle for each new delegate before the native constructor runs, and frees
        /// the previous handles only after the new adapter pointer is stored. This way no delegate
        /// that an adapter may call is left unreferenced in between. On the first call the previous
        /// handles are default structs and nothing is freed.
        /// </summary>
        internal virtual void ConstructNative(AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnReadyForDownloadFunction i_onReadyForDownloadFunction, OnDownloadErrorFunction i_onDownloadErrorFunction, OnReadyForPostProcessFunction i_onReadyForPostProcessFunction, OnPostProcessErrorFunction i_onPostProcessErrorFunction, OnDownloadStartedFunction i_onDownloadStartedFunction, OnInstalledFunction i_onInstalledFunction)
        {
            #region Init Gc Handles

            // Copies the old handle before the field is overwritten, so it can still be freed
            // after the native constructor returns.
            GCHandle previousAllocStrongGCHandle = m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_AllocStrongGCHandleFunction;
            // GCHandle.Alloc without a type gives a Normal handle. This keeps the delegate from
            // being collected while native code holds its function pointer.
            m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_AllocStrongGCHandleFunction = GCHandle.Alloc(i_allocStrongGCHandleFunction);

            GCHandle previousFreeGCHandle = m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_FreeGCHandleFunction;
            m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_Uninstallation_FreeGCHandleFunction = GCHandle.Alloc(i_freeGCHandleFunction);

            GCHandle previousOnReadyForDownload = m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForDownloadFunction;
            m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForDownloadFunction = GCHandle.Alloc(i_onReadyForDownloadFunction);

            GCHandle previousOnDownloadError = m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadErrorFunction;
            m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadErrorFunction = GCHandle.Alloc(i_onDownloadErrorFunction);

            GCHandle previousOnReadyForPostProcess = m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForPostProcessFunction;
            m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnReadyForPostProcessFunction = GCHandle.Alloc(i_onReadyForPostProcessFunction);

            GCHandle previousOnPostProcessError = m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnPostProcessErrorFunction;
            m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnPostProcessErrorFunction = GCHandle.Alloc(i_onPostProcessErrorFunction);

            GCHandle previousOnDownloadStarted = m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadStartedFunction;
            m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnDownloadStartedFunction = GCHandle.Alloc(i_onDownloadStartedFunction);

            GCHandle previousOnInstalled = m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnInstalledFunction;
            m_gcHandle_InstallationStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction_InstallationStrategy_OnInstalledFunction = GCHandle.Alloc(i_onInstalledFunction);

            #endregion

            // The pointer returned by the native constructor becomes self. The callbacks are
            // passed in the same order the native constructor declares them.
            InitSelf(InstallationStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnReadyForDownloadFunction_OnDownloadErrorFunction_OnReadyForPostProcessFunction_OnPostProcessErrorFunction_OnDownloadStartedFunction_OnInstalledFunction(i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onReadyForDownloadFunction, i_onDownloadErrorFunction, i_onReadyForPostProcessFunction, i_onPostProcessErrorFunction, i_onDownloadStartedFunction, i_onInstalledFunction));

            #region Release Gc Handles

            // Each old handle is freed only if it was allocated. A first construction has nothing
            // to free here.
            if (previousAllocStrongGCHandle.IsAllocated)
                previousAllocStrongGCHandle.Free();

            if (previousFreeGCHandle.IsAllocated)
                previousFreeGCHandle.Free();

            if (previousOnReadyForDownload.IsAllocated)
                previousOnReadyForDownload.Free();

            if (previousOnDownloadError.IsAllocated)
                previousOnDownloadError.Free();

            if (previousOnReadyForPostProcess.IsAllocated)
                previousOnReadyForPostProcess.Free();

            if (previousOnPostProcessError.IsAllocated)
                previousOnPostProcessError.Free();

            if (previousOnDownloadStarted.IsAllocated)
                previousOnDownloadStarted.Free();

            if (previousOnInstalled.IsAllocated)
                previousOnInstalled.Free();

            #endregion
        }

        /// <summary>
        /// Delegates all work to ConstructNative. The public constructor chains here with the
        /// static callbacks.
        /// </summary>
        internal InstallationStrategy(AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnReadyForDownloadFunction i_onReadyForDownloadFunction, OnDownloadErrorFunction i_onDownloadErrorFunction, OnReadyForPostProcessFunction i_onReadyForPostProcessFunction, OnPostProcessErrorFunction i_onPostProcessErrorFunction, OnDownloadStartedFunction i_onDownloadStartedFunction, OnInstalledFunction i_onInstalledFunction)
        {
            ConstructNative(i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onReadyForDownloadFunction, i_onDownloadErrorFunction, i_onReadyForPostProcessFunction, i_onPostProcessErrorFunction, i_onDownloadStartedFunction, i_onInstalledFunction);
        }

        /// <summary>
        /// Passes the weak handle to the native adapter. It throws NullReferenceException once the
        /// adapter has been released, rather than calling native code with a zero pointer.
        /// </summary>
        internal void SetWeakGCHandle(IntPtr i_weakHandle)
        {
            if (((INativeReference) this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            InstallationStrategyAdapter_SetWeakGCHandle(((INativeReference) this).Self, i_weakHandle);
        }

        /// <summary>
        /// Asks the native adapter for its owned flag. Like SetWeakGCHandle, it throws if the
        /// native memory has already been released.
        /// </summary>
        internal bool IsAlreadyOwned()
        {
            if (((INativeReference) this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            bool rv = false;
            rv = InstallationStrategyAdapter_IsAlreadyOwned(((INativeReference) this).Self);
            return rv;
        }

        /// <summary>
        /// Chains to the callback constructor with the eight static methods, so the native adapter
        /// exists before the weak handle is created and registered. Every event then comes back
        /// through the static callbacks and is routed to this instance by that handle.
        /// </summary>
        public InstallationStrategy() : this(Static_AllocStrongGCHandle, Static_FreeGCHandle, Static_OnReadyForDownload, Static_OnDownloadError, Static_OnReadyForPostProcess, Static_OnPostProcessError, Static_OnDownloadStarted, Static_OnInstalled)
        {
            // A weak handle does not keep this object alive. Native code therefore cannot prevent
            // collection unless it requests a strong handle through Static_AllocStrongGCHandle.
            mWeakHandle = GCHandleReferenceCounter.Retain(this, GCHandleType.Weak, 1);
            // Must run after construction because it needs a non-zero native pointer. Otherwise it
            // throws.
            SetWeakGCHandle(mWeakHandle);
        }

        #region Callbacks

        /// <summary>
        /// Static callback with the attribute that marks it as a native entry point for this
        /// delegate type. It returns a handle that was handed out by Static_AllocStrongGCHandle.
        /// </summary>
        [MonoPInvokeCallback(typeof(FreeGCHandleFunction))]
        static private void Static_FreeGCHandle(IntPtr i_strongHandle)
        {
            GCHandleReferenceCounter.Release(i_strongHandle);
        }

        /// <summary>
        /// Resolves the object behind the weak handle and retains it with a Normal handle and a
        /// count of 1. Native code is expected to hand that handle back to Static_FreeGCHandle.
        /// </summary>
        [MonoPInvokeCallback(typeof(AllocStrongGCHandleFunction))]
        static private IntPtr Static_AllocStrongGCHandle(IntPtr i_weakHandle)
        {
            InstallationStrategy resolved = (InstallationStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            return GCHandleReferenceCounter.Retain(resolved, GCHandleType.Normal, 1);
        }

        /// <summary>
        /// Routes the ready-for-download event to the instance behind the weak handle. If the
        /// handle no longer resolves to an object, the event is dropped.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnReadyForDownloadFunction))]
        static private void Static_OnReadyForDownload(IntPtr i_weakHandle, IntPtr i_assetReadyForDownloadContext)
        {
            InstallationStrategy resolved = (InstallationStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            // A weak handle yields null once its target has been collected, so this check skips
            // events for objects that no longer exist.
            if (resolved != null)
            {
                // Wraps the raw native context in a managed object for the duration of the handler
                // call.
                AssetReadyForDownloadContext i_assetReadyForDownloadContext2 = new AssetReadyForDownloadContext(i_assetReadyForDownloadContext);

                resolved.OnReadyForDownload(i_assetReadyForDownloadContext2);
                // The wrapper is disposed straight after the handler returns, so handlers should
                // not keep the context object. If the handler throws, this line is not reached.
                i_assetReadyForDownloadContext2.Dispose();
            }
        }

        /// <summary>
        /// Same pattern as Static_OnReadyForDownload: resolve the weak handle, wrap the context,
        /// call the handler, then dispose the wrapper.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnDownloadErrorFunction))]
        static private void Static_OnDownloadError(IntPtr i_weakHandle, IntPtr i_assetDownloadErrorContext)
        {
            InstallationStrategy resolved = (InstallationStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (resolved != null)
            {
                AssetDownloadErrorContext i_assetDownloadErrorContext2 = new AssetDownloadErrorContext(i_assetDownloadErrorContext);

                resolved.OnDownloadError(i_assetDownloadErrorContext2);
                i_assetDownloadErrorContext2.Dispose();
            }
        }

        /// <summary>
        /// Same resolve, wrap, call and dispose sequence, for the ready-for-post-process event.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnReadyForPostProcessFunction))]
        static private void Static_OnReadyForPostProcess(IntPtr i_weakHandle, IntPtr i_assetReadyForPostProcessContext)
        {
            InstallationStrategy resolved = (InstallationStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (resolved != null)
            {
                AssetReadyForPostProcessContext i_assetReadyForPostProcessContext2 = new AssetReadyForPostProcessContext(i_assetReadyForPostProcessContext);

                resolved.OnReadyForPostProcess(i_assetReadyForPostProcessContext2);
                i_assetReadyForPostProcessContext2.Dispose();
            }
        }

        /// <summary>
        /// Same resolve, wrap, call and dispose sequence, for post-process errors.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnPostProcessErrorFunction))]
        static private void Static_OnPostProcessError(IntPtr i_weakHandle, IntPtr i_assetPostProcessErrorContext)
        {
            InstallationStrategy resolved = (InstallationStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (resolved != null)
            {
                AssetPostProcessErrorContext i_assetPostProcessErrorContext2 = new AssetPostProcessErrorContext(i_assetPostProcessErrorContext);

                resolved.OnPostProcessError(i_assetPostProcessErrorContext2);
                i_assetPostProcessErrorContext2.Dispose();
            }
        }

        /// <summary>
        /// Same resolve, wrap, call and dispose sequence, for the download-started event.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnDownloadStartedFunction))]
        static private void Static_OnDownloadStarted(IntPtr i_weakHandle, IntPtr i_assetDownloadStartedContext)
        {
            InstallationStrategy resolved = (InstallationStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (resolved != null)
            {
                AssetDownloadStartedContext i_assetDownloadStartedContext2 = new AssetDownloadStartedContext(i_assetDownloadStartedContext);

                resolved.OnDownloadStarted(i_assetDownloadStartedContext2);
                i_assetDownloadStartedContext2.Dispose();
            }
        }

        /// <summary>
        /// Same resolve, wrap, call and dispose sequence, for the installed event.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnInstalledFunction))]
        static private void Static_OnInstalled(IntPtr i_weakHandle, IntPtr i_assetInstalledContext)
        {
            InstallationStrategy resolved = (InstallationStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (resolved != null)
            {
                AssetInstalledContext i_assetInstalledContext2 = new AssetInstalledContext(i_assetInstalledContext);

                resolved.OnInstalled(i_assetInstalledContext2);
                i_assetInstalledContext2.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Called from native code through Static_OnReadyForDownload. The context is disposed as
        /// soon as this returns.
        /// </summary>
        public abstract void OnReadyForDownload(AssetReadyForDownloadContext i_context);

        /// <summary>
        /// Called through Static_OnDownloadError. The context is valid only for the duration of
        /// this call.
        /// </summary>
        public abstract void OnDownloadError(AssetDownloadErrorContext i_context);

        /// <summary>
        /// Called through Static_OnReadyForPostProcess. The context is valid only for the duration
        /// of this call.
        /// </summary>
        public abstract void OnReadyForPostProcess(AssetReadyForPostProcessContext i_context);

        /// <summary>
        /// Called through Static_OnPostProcessError. The context is valid only for the duration of
        /// this call.
        /// </summary>
        public abstract void OnPostProcessError(AssetPostProcessErrorContext i_context);

        /// <summary>
        /// Called through Static_OnDownloadStarted. The context is valid only for the duration of
        /// this call.
        /// </summary>
        public abstract void OnDownloadStarted(AssetDownloadStartedContext i_context);

        /// <summary>
        /// Called through Static_OnInstalled. The context is valid only for the duration of this
        /// call.
        /// </summary>
        public abstract void OnInstalled(AssetInstalledContext i_context);
    }
}
