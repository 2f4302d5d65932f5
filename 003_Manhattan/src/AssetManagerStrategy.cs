/*
 * Wraps a native asset-manager strategy adapter so that managed subclasses receive its
 * initialization, update-check and switch-to-update results. Construction roots eight static
 * callback delegates with GCHandles, builds the native adapter with them, then gives it a weak
 * handle to this object. Native code passes that handle back into each callback, which resolves
 * the instance, wraps the raw context pointer, calls the matching abstract override and disposes
 * the wrapper. Native code can also take and later release a strong handle that keeps the instance
 * alive. Disposal releases the weak handle, destroys the native adapter and frees the delegate
 * handles, in that order.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan {
    /// <summary>
    /// Subclasses implement the six On... handlers. Each is called synchronously from a native
    /// callback with a context wrapper that is disposed right after the handler returns, so a
    /// handler that stores the context keeps a disposed object.
    /// </summary>
    public abstract class AssetManagerStrategy : IDisposable, INativeReference {
        /// <summary>
        /// Signatures of the callbacks handed to native code. Each takes the weak handle registered
        /// through SetWeakGCHandle as its first argument, and the six event callbacks take a raw
        /// pointer to a native context as the second.
        /// </summary>
        internal delegate nint AllocStrongGCHandleFunction(nint i_weakHandle);
        internal delegate void FreeGCHandleFunction(nint i_weakHandle);
        internal delegate void OnInitializationErrorFunction(nint i_weakHandle, nint i_initializationErrorContext);
        internal delegate void OnInitializationOkFunction(nint i_weakHandle, nint i_initializedContext);
        internal delegate void OnSwitchedToUpdateErrorFunction(nint i_weakHandle, nint i_switchedToUpdateErrorContext);
        internal delegate void OnSwitchedToUpdateOkFunction(nint i_weakHandle, nint i_switchedToUpdateContext);
        internal delegate void OnUpdateCheckErrorFunction(nint i_weakHandle, nint i_updateErrorContext);
        internal delegate void OnUpdateCheckOkFunction(nint i_weakHandle, nint i_updateContext);
        /// <summary>
        /// Address of the native adapter. It is zero before construction and after CloseHandle, and
        /// SetWeakGCHandle and IsAlreadyOwned throw while it is zero.
        /// </summary>
        [DoNotSerialize]
        private nint self;
        /// <summary>
        /// Set once Dispose2 has run, so a second Dispose call does nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// GCHandles rooting the eight delegates given to the native constructor, one per field, in
        /// constructor-parameter order. Native code holds only the function pointers marshaled from
        /// these delegates, so without the handles the garbage collector could reclaim a delegate
        /// the native side still calls.
        /// </summary>
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_AllocStrongGCHandleFunction;
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_FreeGCHandleFunction;
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationOkFunction;
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationErrorFunction;
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckOkFunction;
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckErrorFunction;
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateOkFunction;
        private GCHandle m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateErrorFunction;
        /// <summary>
        /// Destroys the native adapter. CloseHandle is the only caller and calls it only while self
        /// is non-zero.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetManagerStrategyAdapter_Destruct(nint self);
        /// <summary>
        /// Creates the native adapter from the eight callbacks and returns its address, which
        /// ConstructNative stores as self.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern nint AssetManagerStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction(AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnInitializationOkFunction i_onInitializationOkFunction, OnInitializationErrorFunction i_onInitializationErrorFunction, OnUpdateCheckOkFunction i_onUpdateCheckOkFunction, OnUpdateCheckErrorFunction i_onUpdateCheckErrorFunction, OnSwitchedToUpdateOkFunction i_onSwitchedToUpdateOkFunction, OnSwitchedToUpdateErrorFunction i_onSwitchedToUpdateErrorFunction);
        /// <summary>
        /// Gives the native adapter the weak handle it passes back into every callback.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AssetManagerStrategyAdapter_SetWeakGCHandle(nint self, nint i_weakHandle);
        /// <summary>
        /// Asks the native adapter whether it is already owned; the result is marshaled as a
        /// one-byte bool.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool AssetManagerStrategyAdapter_IsAlreadyOwned(nint self);
        /// <summary>
        /// Wires the static callbacks, which capture no instance, so the delegates rooted by
        /// GCHandles do not keep this object alive. Native code reaches the instance only through
        /// the weak handle registered below.
        /// </summary>
        public AssetManagerStrategy() : this(Static_AllocStrongGCHandle, Static_FreeGCHandle, Static_OnInitializationOk, Static_OnInitializationError, Static_OnUpdateCheckOk, Static_OnUpdateCheckError, Static_OnSwitchedToUpdateOk, Static_OnSwitchedToUpdateError) {
            // Registers a weak handle with a count of 1. A weak handle does not prevent
            // collection; the null checks in the event callbacks cover the case where it no longer
            // resolves to an object.
            mWeakHandle = GCHandleReferenceCounter.Retain(this, GCHandleType.Weak, 1);
            // Must come after ConstructNative has set self; with self still zero, SetWeakGCHandle
            // throws.
            SetWeakGCHandle(mWeakHandle);
        }
        /// <summary>
        /// Called by native code to give back a strong handle obtained from
        /// Static_AllocStrongGCHandle, releasing one count on it.
        /// </summary>
        [MonoPInvokeCallback(typeof(FreeGCHandleFunction))]
        private static void Static_FreeGCHandle(nint strongHandle) {
            GCHandleReferenceCounter.Release(strongHandle);
        }
        /// <summary>
        /// Called by native code when it must keep the instance alive. It looks the instance up
        /// through its weak handle and returns a new Normal handle retained with a count of 1,
        /// which Static_FreeGCHandle releases.
        /// </summary>
        [MonoPInvokeCallback(typeof(AllocStrongGCHandleFunction))]
        private static nint Static_AllocStrongGCHandle(nint i_weakHandle) {
            // The cast holds because the weak handle passed in is the one the public constructor
            // registered for this type.
            var sender = (AssetManagerStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            return GCHandleReferenceCounter.Retain(sender, GCHandleType.Normal, 1);
        }
        /// <summary>
        /// Native success callback for initialization. It resolves the instance from the weak
        /// handle, wraps the raw pointer in an InitializedContext, runs the override and then
        /// disposes the wrapper.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnInitializationOkFunction))]
        private static void Static_OnInitializationOk(nint i_weakHandle, nint i_initializedContext) {
            var sender = (AssetManagerStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            // When the handle no longer resolves to an instance, the callback returns without
            // wrapping or touching the context pointer.
            if (sender != null) {
                var initializedContext = new InitializedContext(i_initializedContext);
                sender.OnInitializationOk(initializedContext);
                // The wrapper lives only for the duration of the override call.
                initializedContext.Dispose();
            }
        }
        /// <summary>
        /// Same pattern as Static_OnInitializationOk, with an InitializationErrorContext wrapper
        /// and the OnInitializationError override.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnInitializationErrorFunction))]
        private static void Static_OnInitializationError(nint i_weakHandle, nint i_initializationErrorContext) {
            var sender = (AssetManagerStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (sender != null) {
                var initializationErrorContext = new InitializationErrorContext(i_initializationErrorContext);
                sender.OnInitializationError(initializationErrorContext);
                initializationErrorContext.Dispose();
            }
        }
        /// <summary>
        /// Same pattern as Static_OnInitializationOk, with an UpdateContext wrapper and the
        /// OnUpdateCheckOk override.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnUpdateCheckOkFunction))]
        private static void Static_OnUpdateCheckOk(nint i_weakHandle, nint i_updateContext) {
            var sender = (AssetManagerStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (sender != null) {
                var updateContext = new UpdateContext(i_updateContext);
                sender.OnUpdateCheckOk(updateContext);
                updateContext.Dispose();
            }
        }
        /// <summary>
        /// Same pattern as Static_OnInitializationOk, with an UpdateErrorContext wrapper and the
        /// OnUpdateCheckError override.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnUpdateCheckErrorFunction))]
        private static void Static_OnUpdateCheckError(nint i_weakHandle, nint i_updateErrorContext) {
            var sender = (AssetManagerStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (sender != null) {
                var updateErrorContext = new UpdateErrorContext(i_updateErrorContext);
                sender.OnUpdateCheckError(updateErrorContext);
                updateErrorContext.Dispose();
            }
        }
        /// <summary>
        /// Same pattern as Static_OnInitializationOk, with a SwitchedToUpdateContext wrapper and
        /// the OnSwitchedToUpdateOk override.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnSwitchedToUpdateOkFunction))]
        private static void Static_OnSwitchedToUpdateOk(nint i_weakHandle, nint i_switchedToUpdateContext) {
            var sender = (AssetManagerStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (sender != null) {
                var switchedToUpdateContext = new SwitchedToUpdateContext(i_switchedToUpdateContext);
                sender.OnSwitchedToUpdateOk(switchedToUpdateContext);
                switchedToUpdateContext.Dispose();
            }
        }
        /// <summary>
        /// Same pattern as Static_OnInitializationOk, with a SwitchedToUpdateErrorContext wrapper
        /// and the OnSwitchedToUpdateError override.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnSwitchedToUpdateErrorFunction))]
        private static void Static_OnSwitchedToUpdateError(nint i_weakHandle, nint i_switchedToUpdateErrorContext) {
            var sender = (AssetManagerStrategy)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (sender != null) {
                var switchedToUpdateErrorContext = new SwitchedToUpdateErrorContext(i_switchedToUpdateErrorContext);
                sender.OnSwitchedToUpdateError(switchedToUpdateErrorContext);
                switchedToUpdateErrorContext.Dispose();
            }
        }
        /// <summary>
        /// Exposes the native address through INativeReference; the guarded wrapper methods below
        /// read it through this interface.
        /// </summary>
        [DoNotSerialize]
        nint INativeReference.Self => self;
        /// <summary>
        /// Raised from Dispose2 only on an explicit Dispose, never from the finalizer. It fires
        /// before the native adapter is destroyed, so self is still non-zero while handlers run.
        /// </summary>
        protected event Action Disposing;
        /// <summary>
        /// Weak handle to this instance shared with native code. It is zero until the public
        /// constructor registers it and zero again after OnDispose.
        /// </summary>
        private nint mWeakHandle = IntPtr.Zero;
        /// <summary>
        /// Wraps an existing native adapter address without calling the native constructor, rooting
        /// delegates or registering a weak handle, so mWeakHandle stays zero on this path.
        /// </summary>
        internal AssetManagerStrategy(nint _self) {
            InitSelf(_self);
        }
        public abstract void OnInitializationOk(InitializedContext i_context);
        public abstract void OnInitializationError(InitializationErrorContext i_context);
        public abstract void OnUpdateCheckOk(UpdateContext i_context);
        public abstract void OnUpdateCheckError(UpdateErrorContext i_context);
        public abstract void OnSwitchedToUpdateOk(SwitchedToUpdateContext i_context);
        public abstract void OnSwitchedToUpdateError(SwitchedToUpdateErrorContext i_context);
        /// <summary>
        /// Stores the address without checking it; a zero value makes the guarded wrapper methods
        /// throw.
        /// </summary>
        internal void InitSelf(nint _self) {
            self = _self;
        }
        /// <summary>
        /// Returns the same value as INativeReference.Self, which is zero once disposed.
        /// </summary>
        internal nint GetCPlusPlusInstance() {
            return self;
        }
        /// <summary>
        /// The self check makes repeat calls harmless: the first call destroys the native adapter
        /// and frees the delegate handles, and later calls do nothing.
        /// </summary>
        private void CloseHandle() {
            if (self != IntPtr.Zero) {
                AssetManagerStrategyAdapter_Destruct(self);
                // Zeroed right after destruction, so SetWeakGCHandle and IsAlreadyOwned throw
                // instead of passing a dangling address.
                self = IntPtr.Zero;
                // Delegate handles are freed only after the native destructor returns, so any
                // callback made during destruction still finds its delegate alive. Each
                // IsAllocated check skips handles that were never allocated, as on the
                // pointer-wrapping constructor path.
                if (m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_AllocStrongGCHandleFunction.IsAllocated) {
                    m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_AllocStrongGCHandleFunction.Free();
                }
                if (m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_FreeGCHandleFunction.IsAllocated) {
                    m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_FreeGCHandleFunction.Free();
                }
                if (m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationOkFunction.IsAllocated) {
                    m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationOkFunction.Free();
                }
                if (m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationErrorFunction.IsAllocated) {
                    m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationErrorFunction.Free();
                }
                if (m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckOkFunction.IsAllocated) {
                    m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckOkFunction.Free();
                }
                if (m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckErrorFunction.IsAllocated) {
                    m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckErrorFunction.Free();
                }
                if (m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateOkFunction.IsAllocated) {
                    m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateOkFunction.Free();
                }
                if (m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateErrorFunction.IsAllocated) {
                    m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateErrorFunction.Free();
                }
            }
        }
        /// <summary>
        /// Runs the managed disposal path, then suppresses the finalizer so the collector does not
        /// run Dispose2 a second time.
        /// </summary>
        void IDisposable.Dispose() {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Forwards to the explicit interface implementation so both entry points share one path.
        /// </summary>
        public void Dispose() {
            ((IDisposable)this).Dispose();
        }
        /// <summary>
        /// Releases this object's weak handle and clears the field; this runs on both the explicit
        /// and the finalizer path.
        /// </summary>
        private void OnDispose(bool disposing) {
            GCHandleReferenceCounter.Release(mWeakHandle);
            mWeakHandle = IntPtr.Zero;
        }
        /// <summary>
        /// Order matters: the weak handle is released first, then Disposing runs on the explicit
        /// path, then the native adapter and delegate handles are torn down, and disposed is set
        /// last. Example: Dispose() calls Dispose2(true), which does all four steps; the finalizer
        /// is suppressed, and a repeated Dispose() finds disposed true and returns at once.
        /// </summary>
        protected virtual void Dispose2(bool disposing) {
            // Checked before any work, so the weak handle is never released twice and the native
            // adapter is never destroyed twice.
            if (!disposed) {
                OnDispose(disposing);
                // During finalization, other managed objects may already be finalized, so the
                // event is raised only when disposing is true.
                if (disposing) {
                    Disposing?.Invoke();
                }
                CloseHandle();
                disposed = true;
            }
        }
        /// <summary>
        /// Finalizer for instances never disposed explicitly. It releases the weak handle and
        /// destroys the native adapter but does not raise Disposing.
        /// </summary>
        ~AssetManagerStrategy() {
            Dispose2(false);
        }
        /// <summary>
        /// Roots each new delegate with a Normal GCHandle, constructs the native adapter with them,
        /// stores its address, and only then frees any handles left from an earlier call. Because
        /// the new handles exist before the native call and the old ones are freed after it, no
        /// delegate the adapter receives is ever unrooted.
        /// </summary>
        internal virtual void ConstructNative(AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnInitializationOkFunction i_onInitializationOkFunction, OnInitializationErrorFunction i_onInitializationErrorFunction, OnUpdateCheckOkFunction i_onUpdateCheckOkFunction, OnUpdateCheckErrorFunction i_onUpdateCheckErrorFunction, OnSwitchedToUpdateOkFunction i_onSwitchedToUpdateOkFunction, OnSwitchedToUpdateErrorFunction i_onSwitchedToUpdateErrorFunction) {
            // Each previous handle is saved before its field is overwritten so it can be freed
            // once the new adapter exists. On first construction these handles are unallocated,
            // and the checks below skip them.
            GCHandle previousAllocStrongGCHandle = m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_AllocStrongGCHandleFunction;
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_AllocStrongGCHandleFunction = GCHandle.Alloc(i_allocStrongGCHandleFunction);
            GCHandle previousFreeGCHandle = m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_FreeGCHandleFunction;
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_Uninstallation_FreeGCHandleFunction = GCHandle.Alloc(i_freeGCHandleFunction);
            GCHandle previousOnInitializationOk = m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationOkFunction;
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationOkFunction = GCHandle.Alloc(i_onInitializationOkFunction);
            GCHandle previousOnInitializationError = m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationErrorFunction;
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnInitializationErrorFunction = GCHandle.Alloc(i_onInitializationErrorFunction);
            GCHandle previousOnUpdateCheckOk = m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckOkFunction;
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckOkFunction = GCHandle.Alloc(i_onUpdateCheckOkFunction);
            GCHandle previousOnUpdateCheckError = m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckErrorFunction;
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnUpdateCheckErrorFunction = GCHandle.Alloc(i_onUpdateCheckErrorFunction);
            GCHandle previousOnSwitchedToUpdateOk = m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateOkFunction;
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateOkFunction = GCHandle.Alloc(i_onSwitchedToUpdateOkFunction);
            GCHandle previousOnSwitchedToUpdateError = m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateErrorFunction;
            m_gcHandle_AssetManagerStrategyAdapterAllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction_AssetManagerStrategy_OnSwitchedToUpdateErrorFunction = GCHandle.Alloc(i_onSwitchedToUpdateErrorFunction);
            // The delegates themselves, not the handles, go to the native constructor. The
            // marshaler turns each delegate into a function pointer that stays usable while the
            // delegate is kept alive by the handle stored above.
            InitSelf(AssetManagerStrategyAdapter_Construct_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnInitializationOkFunction_OnInitializationErrorFunction_OnUpdateCheckOkFunction_OnUpdateCheckErrorFunction_OnSwitchedToUpdateOkFunction_OnSwitchedToUpdateErrorFunction(i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onInitializationOkFunction, i_onInitializationErrorFunction, i_onUpdateCheckOkFunction, i_onUpdateCheckErrorFunction, i_onSwitchedToUpdateOkFunction, i_onSwitchedToUpdateErrorFunction));
            if (previousAllocStrongGCHandle.IsAllocated) {
                previousAllocStrongGCHandle.Free();
            }
            if (previousFreeGCHandle.IsAllocated) {
                previousFreeGCHandle.Free();
            }
            if (previousOnInitializationOk.IsAllocated) {
                previousOnInitializationOk.Free();
            }
            if (previousOnInitializationError.IsAllocated) {
                previousOnInitializationError.Free();
            }
            if (previousOnUpdateCheckOk.IsAllocated) {
                previousOnUpdateCheckOk.Free();
            }
            if (previousOnUpdateCheckError.IsAllocated) {
                previousOnUpdateCheckError.Free();
            }
            if (previousOnSwitchedToUpdateOk.IsAllocated) {
                previousOnSwitchedToUpdateOk.Free();
            }
            if (previousOnSwitchedToUpdateError.IsAllocated) {
                previousOnSwitchedToUpdateError.Free();
            }
        }
        /// <summary>
        /// Shared by the public constructor, which passes in the static callbacks. It only builds
        /// the native adapter and leaves weak-handle registration to the caller.
        /// </summary>
        internal AssetManagerStrategy(AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnInitializationOkFunction i_onInitializationOkFunction, OnInitializationErrorFunction i_onInitializationErrorFunction, OnUpdateCheckOkFunction i_onUpdateCheckOkFunction, OnUpdateCheckErrorFunction i_onUpdateCheckErrorFunction, OnSwitchedToUpdateOkFunction i_onSwitchedToUpdateOkFunction, OnSwitchedToUpdateErrorFunction i_onSwitchedToUpdateErrorFunction) {
            ConstructNative(i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onInitializationOkFunction, i_onInitializationErrorFunction, i_onUpdateCheckOkFunction, i_onUpdateCheckErrorFunction, i_onSwitchedToUpdateOkFunction, i_onSwitchedToUpdateErrorFunction);
        }
        /// <summary>
        /// Throws NullReferenceException once the native adapter is gone; otherwise it forwards the
        /// handle. The public constructor calls it once, with the handle it has just registered.
        /// </summary>
        internal void SetWeakGCHandle(nint i_weakHandle) {
            if (((INativeReference)this).Self == IntPtr.Zero) {
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            AssetManagerStrategyAdapter_SetWeakGCHandle(((INativeReference)this).Self, i_weakHandle);
        }
        /// <summary>
        /// Uses the same zero-address guard as SetWeakGCHandle, then returns the native adapter's
        /// answer unchanged.
        /// </summary>
        internal bool IsAlreadyOwned() {
            if (((INativeReference)this).Self == IntPtr.Zero) {
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }
            bool result = false;
            result = AssetManagerStrategyAdapter_IsAlreadyOwned(((INativeReference)this).Self);
            return result;
        }
    }
}
