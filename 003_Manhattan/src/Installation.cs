/*
 * Wraps a native installation object held by pointer, forwarding control calls (start, pause,
 * resume, cancel, priority, strategy) and state queries to exported adapter functions, and
 * wrapping each returned native pointer in a managed object. Construction stores the pointer and
 * then registers a weak GC handle to this wrapper together with five static callbacks, so native
 * code can reach back to the managed instance and raise OnStarted, OnProgress and OnFinished. The
 * delegates passed across are kept alive by GCHandle fields, which are swapped when callbacks are
 * registered again and freed in CloseHandle. Disposal, explicit or by finalizer, destroys the
 * native object at most once and then releases the handles. After that, every member that calls
 * into native code throws NullReferenceException.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
    /// <summary>
    /// Equality comes from the native IsEqual comparison rather than from reference identity, so
    /// two wrappers around different pointers compare equal whenever the native side reports them
    /// equal.
    /// </summary>
    public class Installation : IDisposable, INativeReference, IEquatable<Installation>
    {
        /// <summary>
        /// IntPtr.Zero means there is no native object, either because none was set or because
        /// CloseHandle has already destructed it; every guard in this class checks this value.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self;
        /// <summary>
        /// Set once Dispose2 has run, so a second Dispose call or a later finalizer does nothing.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// These five handles keep the delegate objects passed to
        /// InstallationAdapter_SetCallbackInformation reachable, because a marshaled function
        /// pointer stays valid only while its delegate is alive. They are held until CloseHandle
        /// runs or a newer registration replaces them, and each field holds the handle for the
        /// callback type named at the end of its name.
        /// </summary>
        GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction;
        GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction;
        GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction;
        GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction;
        GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction;

        /// <summary>
        /// All imports use the cdecl convention and take the native object pointer as their first
        /// argument.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationAdapter_Destruct(IntPtr self);
        /// <summary>
        /// The five delegates are marshaled to native code as function pointers; the weak handle is
        /// passed as an opaque token.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationAdapter_SetCallbackInformation(IntPtr self, IntPtr i_weakGCHandle, Installation.AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, Installation.FreeGCHandleFunction i_freeGCHandleFunction, Installation.OnStartedFunction i_onStartedFunction, Installation.OnProgressFunction i_onProgressFunction, Installation.OnFinishedFunction i_onFinishedFunction);
        /// <summary>
        /// U1 marshals the bool as a single byte instead of the default four-byte BOOL; the boolean
        /// getters below use the same marshaling for their return values.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationAdapter_SetIsRequired(IntPtr self, [MarshalAs (UnmanagedType.U1)] bool i_value);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void InstallationAdapter_SetDownloadPriority(IntPtr self, float i_value);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr InstallationAdapter_SetInstallationStrategy(IntPtr self, IntPtr i_installationStrategy);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr InstallationAdapter_GetAssets(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr InstallationAdapter_Start(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr InstallationAdapter_Pause(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr InstallationAdapter_Resume(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr InstallationAdapter_Cancel(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ulong InstallationAdapter_ComputeRequiredDiskSpace(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool InstallationAdapter_GetIsActive(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool InstallationAdapter_GetIsPaused(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool InstallationAdapter_GetIsFinished(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool InstallationAdapter_GetIsCancelled(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr InstallationAdapter_GetResult(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern CancellationReason InstallationAdapter_GetCancellationReason(IntPtr self);
        /// <summary>
        /// Both times are read as Unix-epoch milliseconds by StartedTime and UpdatedTime.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt64 InstallationAdapter_GetStartedTime(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt64 InstallationAdapter_GetUpdatedTime(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs (UnmanagedType.U1)]
        private static extern bool InstallationAdapter_IsEqual(IntPtr self, IntPtr i_installation);

        /// <summary>
        /// Because this is an explicit interface implementation, the raw pointer is reachable only
        /// through an INativeReference cast, which is how the guards below read it.
        /// </summary>
        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get
            {
                return self;
            }
        }

        /// <summary>
        /// These events are raised synchronously from the static native callbacks, on whichever
        /// thread native code invokes them. The event data passed to handlers is disposed as soon
        /// as the handlers return.
        /// </summary>
        public event System.EventHandler<Installation.StartedEventData> OnStarted;
        public event System.EventHandler<Installation.ProgressEventData> OnProgress;
        public event System.EventHandler<Installation.FinishedEventData> OnFinished;
        /// <summary>
        /// Raised only from an explicit Dispose, before the native object is destroyed; the
        /// finalizer path never raises it.
        /// </summary>
        protected event System.Action Disposing;

        /// <summary>
        /// This weak handle from GCHandleReferenceCounter.Retain is the token handed back to every
        /// callback. Because it is weak, it does not keep this wrapper from being collected.
        /// </summary>
        IntPtr mWeakGCHandle = IntPtr.Zero;
        /// <summary>
        /// The wrapper takes over the native pointer, and disposing the wrapper destructs it.
        /// </summary>
        internal Installation(IntPtr _self) { InitSelf(_self); }
        /// <summary>
        /// The weak handle must exist before SetCallbackInformation runs, so that the token the
        /// callbacks receive resolves to this instance.
        /// </summary>
        private void OnInitSelf()
        {
            mWeakGCHandle = GCHandleReferenceCounter.Retain(this, GCHandleType.Weak);
            SetCallbackInformation(mWeakGCHandle, Static_AllocStrongGCHandle, Static_FreeGCHandle, Static_OnStarted, Static_OnProgress, Static_OnFinished);
        }

        /// <summary>
        /// self has to be assigned before OnInitSelf runs, because SetCallbackInformation throws
        /// NullReferenceException while the pointer is still zero.
        /// </summary>
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
            OnInitSelf();
        }

        internal IntPtr GetCPlusPlusInstance()
        {
            return self;
        }

        /// <summary>
        /// The whole body runs only while a native object exists, so calling it again is harmless.
        /// The native object, which holds the callback pointers, is destructed before the delegate
        /// handles are freed, so those delegates stay reachable for as long as that object exists.
        /// The weak handle is zeroed after release so it is never released twice.
        /// </summary>
        void CloseHandle()
        {

            if(self != IntPtr.Zero)
            {
                InstallationAdapter_Destruct(self);
                self = IntPtr.Zero;
                if (mWeakGCHandle != IntPtr.Zero)
                {
                    GCHandleReferenceCounter.Release(mWeakGCHandle);
                    mWeakGCHandle = IntPtr.Zero;
                }
            // Each delegate handle is freed only if it is allocated: a GCHandle field that was
            // never assigned reports IsAllocated as false, and calling Free on it would throw
            // InvalidOperationException.
            if (m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction.IsAllocated)
            {
                m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction.Free();
            }
            if (m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction.IsAllocated)
            {
                m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction.Free();
            }
            if (m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction.IsAllocated)
            {
                m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction.Free();
            }
            if (m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction.IsAllocated)
            {
                m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction.Free();
            }
            if (m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction.IsAllocated)
            {
                m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction.Free();
            }
            }
        }

        /// <summary>
        /// On the explicit disposal path, the finalizer is suppressed afterwards because no native
        /// state is left for it to clean up.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The public method routes through the interface implementation, so both entry points
        /// share a single disposal path.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// disposing is true from Dispose and false from the finalizer. The Disposing event is
        /// skipped during finalization, since other managed objects may already have been
        /// finalized, but the native object is destructed on both paths. disposed is set last,
        /// which turns later calls into no-ops.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if(Disposing != null)
                        Disposing.Invoke();
                }
                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Acts as a safety net when Dispose is never called, destructing the native object and
        /// releasing the handles on the finalizer thread.
        /// </summary>
        ~Installation()
        {
            Dispose2(false);
        }

        /// <summary>
        /// These are the signatures native code calls back through. The first argument is a GC
        /// handle; in the event callbacks the second is a pointer to native event data, which the
        /// matching EventData class wraps.
        /// </summary>
        public delegate System.IntPtr AllocStrongGCHandleFunction(System.IntPtr i_weakHandle);
        public delegate void FreeGCHandleFunction(System.IntPtr i_weakHandle);
        public delegate void OnFinishedFunction(System.IntPtr i_weakHandle, System.IntPtr i_finishedEventData);
        public delegate void OnProgressFunction(System.IntPtr i_weakHandle, System.IntPtr i_progressEventData);
        public delegate void OnStartedFunction(System.IntPtr i_weakHandle, System.IntPtr i_startedEventData);

        /// <summary>
        /// Each new delegate gets a handle before the native call, so it is reachable by the time
        /// native code holds its pointer. The previous handles are kept and freed only after the
        /// native side has received the replacements. For example, a successful second call with
        /// new delegates ends with five allocated handles, all of them for the new delegates.
        /// </summary>
        internal void SetCallbackInformation(System.IntPtr i_weakGCHandle, Installation.AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, Installation.FreeGCHandleFunction i_freeGCHandleFunction, Installation.OnStartedFunction i_onStartedFunction, Installation.OnProgressFunction i_onProgressFunction, Installation.OnFinishedFunction i_onFinishedFunction)
        {
            GCHandle previousAllocStrongGCHandleFunctionHandle = m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction;
            m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_allocStrongGCHandleFunction);
            GCHandle previousFreeGCHandleFunctionHandle = m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction;
            m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_freeGCHandleFunction);
            GCHandle previousOnStartedFunctionHandle = m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction;
            m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnStartedFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_onStartedFunction);
            GCHandle previousOnProgressFunctionHandle = m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction;
            m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Installation_OnProgressFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_onProgressFunction);
            GCHandle previousOnFinishedFunctionHandle = m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction;
            m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnProgressFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_onFinishedFunction);

            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

                InstallationAdapter_SetCallbackInformation(((INativeReference)this).Self, i_weakGCHandle, i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onStartedFunction, i_onProgressFunction, i_onFinishedFunction);
            } if (previousAllocStrongGCHandleFunctionHandle.IsAllocated)
            {
                previousAllocStrongGCHandleFunctionHandle.Free();
            }
            if (previousFreeGCHandleFunctionHandle.IsAllocated)
            {
                previousFreeGCHandleFunctionHandle.Free();
            }
            if (previousOnStartedFunctionHandle.IsAllocated)
            {
                previousOnStartedFunctionHandle.Free();
            }
            if (previousOnProgressFunctionHandle.IsAllocated)
            {
                previousOnProgressFunctionHandle.Free();
            }
            if (previousOnFinishedFunctionHandle.IsAllocated)
            {
                previousOnFinishedFunctionHandle.Free();
            }
        }

        /// <summary>
        /// Every native-backed member repeats this guard. A zero pointer means the wrapper has been
        /// disposed, so the call is refused with NullReferenceException instead of passing a null
        /// pointer to native code.
        /// </summary>
        public void SetIsRequired([MarshalAs (UnmanagedType.U1)] bool i_value)
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

            InstallationAdapter_SetIsRequired(((INativeReference)this).Self, i_value);
        }

        /// <summary>
        /// The value is passed through as it is; the managed side does no range check.
        /// </summary>
        public void SetDownloadPriority(float i_value)
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

            InstallationAdapter_SetDownloadPriority(((INativeReference)this).Self, i_value);
        }

        /// <summary>
        /// A null strategy argument throws NullReferenceException at the GetCPlusPlusInstance call.
        /// A zero return becomes null; any other pointer is wrapped in a new Result.
        /// </summary>
        public Manhattan.Result SetInstallationStrategy(Manhattan.InstallationStrategy i_installationStrategy)
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");


            IntPtr _cPlusPlusReturnValue_;
            _cPlusPlusReturnValue_ = InstallationAdapter_SetInstallationStrategy(((INativeReference)this).Self, i_installationStrategy.GetCPlusPlusInstance());
            Manhattan.Result __marshaledReturnValue__ = _cPlusPlusReturnValue_ == IntPtr.Zero ? null : new Manhattan.Result(_cPlusPlusReturnValue_);
            return __marshaledReturnValue__;
        }

        /// <summary>
        /// Each call wraps the returned pointer in a new AssetSet, so repeated calls give distinct
        /// managed objects. The result is null when the native side returns zero.
        /// </summary>
        public Manhattan.AssetSet GetAssets()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");


            IntPtr _cPlusPlusReturnValue_;
            _cPlusPlusReturnValue_ = InstallationAdapter_GetAssets(((INativeReference)this).Self);
            Manhattan.AssetSet __marshaledReturnValue__ = _cPlusPlusReturnValue_ == IntPtr.Zero ? null : new Manhattan.AssetSet(_cPlusPlusReturnValue_);
            return __marshaledReturnValue__;
        }

        /// <summary>
        /// Start, Pause, Resume and Cancel share this shape: they return a new Result wrapper, or
        /// null when native code returns a zero pointer, so callers must check before using the
        /// result.
        /// </summary>
        public Manhattan.Result Start()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");


            IntPtr _cPlusPlusReturnValue_;
            _cPlusPlusReturnValue_ = InstallationAdapter_Start(((INativeReference)this).Self);
            Manhattan.Result __marshaledReturnValue__ = _cPlusPlusReturnValue_ == IntPtr.Zero ? null : new Manhattan.Result(_cPlusPlusReturnValue_);
            return __marshaledReturnValue__;
        }

        public Manhattan.Result Pause()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");


            IntPtr _cPlusPlusReturnValue_;
            _cPlusPlusReturnValue_ = InstallationAdapter_Pause(((INativeReference)this).Self);
            Manhattan.Result __marshaledReturnValue__ = _cPlusPlusReturnValue_ == IntPtr.Zero ? null : new Manhattan.Result(_cPlusPlusReturnValue_);
            return __marshaledReturnValue__;
        }

        public Manhattan.Result Resume()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");


            IntPtr _cPlusPlusReturnValue_;
            _cPlusPlusReturnValue_ = InstallationAdapter_Resume(((INativeReference)this).Self);
            Manhattan.Result __marshaledReturnValue__ = _cPlusPlusReturnValue_ == IntPtr.Zero ? null : new Manhattan.Result(_cPlusPlusReturnValue_);
            return __marshaledReturnValue__;
        }

        public Manhattan.Result Cancel()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");


            IntPtr _cPlusPlusReturnValue_;
            _cPlusPlusReturnValue_ = InstallationAdapter_Cancel(((INativeReference)this).Self);
            Manhattan.Result __marshaledReturnValue__ = _cPlusPlusReturnValue_ == IntPtr.Zero ? null : new Manhattan.Result(_cPlusPlusReturnValue_);
            return __marshaledReturnValue__;
        }

        /// <summary>
        /// The native value is returned unchanged; the zero initialiser is always overwritten.
        /// </summary>
        public ulong ComputeRequiredDiskSpace()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");


            ulong _cPlusPlusReturnValue_ = 0;
            _cPlusPlusReturnValue_ = InstallationAdapter_ComputeRequiredDiskSpace(((INativeReference)this).Self);
            return _cPlusPlusReturnValue_;
        }

        /// <summary>
        /// The state flags are not cached on the managed side; each read queries the native object
        /// at that moment.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

                return InstallationAdapter_GetIsActive(((INativeReference)this).Self);
            }
        }

        public bool IsPaused
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

                return InstallationAdapter_GetIsPaused(((INativeReference)this).Self);
            }
        }

        public bool IsFinished
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

                return InstallationAdapter_GetIsFinished(((INativeReference)this).Self);
            }
        }

        public bool IsCancelled
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

                return InstallationAdapter_GetIsCancelled(((INativeReference)this).Self);
            }
        }

        /// <summary>
        /// Each read builds a new Result wrapper, or returns null for a zero pointer.
        /// </summary>
        public Manhattan.Result Result
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

                IntPtr _cPlusPlusReturnValue_;
                _cPlusPlusReturnValue_ = InstallationAdapter_GetResult(((INativeReference)this).Self);
                Manhattan.Result __marshaledReturnValue__ = _cPlusPlusReturnValue_ == IntPtr.Zero ? null : new Manhattan.Result(_cPlusPlusReturnValue_);
                return __marshaledReturnValue__;
            }
        }

        /// <summary>
        /// CancellationReason.First is only an initial value; the native result always replaces it.
        /// </summary>
        public Manhattan.CancellationReason GetCancellationReason()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

            Manhattan.CancellationReason _cPlusPlusReturnValue_ = CancellationReason.First;
            _cPlusPlusReturnValue_ = InstallationAdapter_GetCancellationReason(((INativeReference)this).Self);
            return _cPlusPlusReturnValue_;
        }

        /// <summary>
        /// This is the raw counter; public callers get it converted through StartedTime.
        /// </summary>
        internal UInt64 GetStartedTime()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

            UInt64 _cPlusPlusReturnValue_ = 0;
            _cPlusPlusReturnValue_ = InstallationAdapter_GetStartedTime(((INativeReference)this).Self);
            return _cPlusPlusReturnValue_;
        }

        internal UInt64 GetUpdatedTime()
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

            UInt64 _cPlusPlusReturnValue_ = 0;
            _cPlusPlusReturnValue_ = InstallationAdapter_GetUpdatedTime(((INativeReference)this).Self);
            return _cPlusPlusReturnValue_;
        }

        /// <summary>
        /// i_installation must not be null. Equals filters out null before it reaches this call.
        /// </summary>
        internal bool IsEqual(Manhattan.Installation i_installation)
        {
            if(((INativeReference)this).Self == IntPtr.Zero)
                throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");

            bool _cPlusPlusReturnValue_ = false;
            _cPlusPlusReturnValue_ = InstallationAdapter_IsEqual(((INativeReference)this).Self, i_installation.GetCPlusPlusInstance());
            return _cPlusPlusReturnValue_;
        }

        /// <summary>
        /// The callbacks are static so their function pointers do not depend on an instance, and
        /// the attribute marks them for Mono's reverse-callback support. While the wrapper is still
        /// alive, this returns a new strong handle that keeps it from being collected until the
        /// free callback runs; zero means the weak token no longer resolves to an instance.
        /// </summary>
        [MonoPInvokeCallback(typeof(AllocStrongGCHandleFunction))]
        private static System.IntPtr Static_AllocStrongGCHandle(System.IntPtr weakHandle)
        {
            var cSharpInstance = (Installation)GCHandleReferenceCounter.GetObjectFromHandle(weakHandle);
            if (cSharpInstance != null)
            {
                return GCHandleReferenceCounter.Retain(cSharpInstance, GCHandleType.Normal);
            }
            return System.IntPtr.Zero;
        }

        /// <summary>
        /// Undoes one Retain made by Static_AllocStrongGCHandle; the handle received here is the
        /// strong one, not the weak registration token.
        /// </summary>
        [MonoPInvokeCallback(typeof(FreeGCHandleFunction))]
        private static void Static_FreeGCHandle(System.IntPtr strongHandle)
        {
            GCHandleReferenceCounter.Release(strongHandle);
        }

        /// <summary>
        /// If the weak token no longer resolves to an instance, the event is dropped silently.
        /// Otherwise the native data is wrapped, the handlers run synchronously with the
        /// Installation as sender, and the wrapper is then disposed, so handlers must copy anything
        /// they need before returning.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnStartedFunction))]
        private static void Static_OnStarted(System.IntPtr i_weakHandle, IntPtr i_startedEventData)
        {
            var cSharpInstance = (Installation)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (cSharpInstance != null)
            {
                var eventData = new Installation.StartedEventData(i_startedEventData);
                if(cSharpInstance.OnStarted != null)
                    cSharpInstance.OnStarted(cSharpInstance, eventData);
                eventData.Dispose();
            }
        }


        /// <summary>
        /// Same dispatch as for the started event. Disposing the event data also disposes any
        /// cached Progress object, so a Progress reference kept by a handler must not be used
        /// afterwards.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnProgressFunction))]
        private static void Static_OnProgress(System.IntPtr i_weakHandle, IntPtr i_progressEventData)
        {
            var cSharpInstance = (Installation)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (cSharpInstance != null)
            {
                var eventData = new Installation.ProgressEventData(i_progressEventData);
                if(cSharpInstance.OnProgress != null)
                    cSharpInstance.OnProgress(cSharpInstance, eventData);
                eventData.Dispose();
            }
        }


        /// <summary>
        /// Same dispatch for the finished event; its data is likewise disposed once the handlers
        /// return.
        /// </summary>
        [MonoPInvokeCallback(typeof(OnFinishedFunction))]
        private static void Static_OnFinished(System.IntPtr i_weakHandle, IntPtr i_finishedEventData)
        {
            var cSharpInstance = (Installation)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);
            if (cSharpInstance != null)
            {
                var eventData = new Installation.FinishedEventData(i_finishedEventData);
                if(cSharpInstance.OnFinished != null)
                    cSharpInstance.OnFinished(cSharpInstance, eventData);
                eventData.Dispose();
            }
        }




        
        /// <summary>
        /// A thin view over native started-event data that is valid only while OnStarted handlers
        /// run, because Static_OnStarted disposes it afterwards.
        /// </summary>
        public class StartedEventData
        {
            private Manhattan.InstallationStartedEventData_private mImpl;

            internal StartedEventData(IntPtr _self) { mImpl = new Manhattan.InstallationStartedEventData_private(_self); }
            /// <summary>
            /// Each read fetches the context from native code as a new AssetSet.
            /// </summary>
            public Manhattan.AssetSet Context
            {
                get
                {
                    
                    return mImpl.GetContext();
                }
            }

            /// <summary>
            /// Internal, so only the callback dispatcher ends the data's lifetime.
            /// </summary>
            internal void Dispose() { mImpl.Dispose(); }
        }

        public class ProgressEventData
        {
            /// <summary>
            /// These values must match the integers the native GetState returns, because GetState
            /// casts directly. An unknown native value yields an unnamed enum value rather than an
            /// error.
            /// </summary>
            public enum State
            {
                Running = 0,
                Paused = 1,
                Finished = 2,
            }

            private Manhattan.InstallationProgressEventData_private mImpl;

            internal ProgressEventData(IntPtr _self) { mImpl = new Manhattan.InstallationProgressEventData_private(_self); }
            public Manhattan.AssetSet Context
            {
                get
                {
                    
                    return mImpl.GetContext();
                }
            }

            /// <summary>
            /// Filled lazily by Progress and disposed together with the event data.
            /// </summary>
            Manhattan.AssetSetInstallationProgress mProgressCache = null;
            /// <summary>
            /// The first read fetches from native code, and later reads return the same object. For
            /// example, two reads in one handler make one native call and return one instance.
            /// </summary>
            public Manhattan.AssetSetInstallationProgress Progress
            {
                get
                {
                    if( mProgressCache == null)
                        mProgressCache = mImpl.GetProgress();
                    ;

                    return mProgressCache;
                }
            }

            public Manhattan.Installation.ProgressEventData.State GetState()
            {
                
                return (Manhattan.Installation.ProgressEventData.State)mImpl.GetState();
            }

            /// <summary>
            /// The cached progress is disposed first, then the native event data; if Progress was
            /// never read, only the event data is disposed.
            /// </summary>
            internal void Dispose() 
            { 
                if(mProgressCache != null)
                    mProgressCache.Dispose();
                mImpl.Dispose(); 
            }
        }

        /// <summary>
        /// Exposes the outcome flags, result and cancellation reason, each read live from mImpl; it
        /// is valid only while OnFinished handlers run.
        /// </summary>
        public class FinishedEventData
        {
            private Manhattan.InstallationFinishedEventData_private mImpl;

            internal FinishedEventData(IntPtr _self) { mImpl = new Manhattan.InstallationFinishedEventData_private(_self); }
            public Manhattan.AssetSet Context
            {
                get
                {
                    
                    return mImpl.GetContext();
                }
            }

            public bool IsCancelled
            {
                get
                {
                    
                    return mImpl.IsCancelled();
                }
            }

            public bool IsSucceeded
            {
                get
                {
                    
                    return mImpl.IsSucceeded();
                }
            }

            public bool IsFailed
            {
                get
                {
                    
                    return mImpl.IsFailed();
                }
            }

            public Manhattan.Result Result
            {
                get
                {
                    
                    return mImpl.GetResult();
                }
            }

            public Manhattan.CancellationReason CancellationReason
            {
                get
                {
                    
                    return mImpl.GetCancellationReason();
                }
            }

            internal void Dispose() { mImpl.Dispose(); }
        }

        /// <summary>
        /// The native value is taken as Unix-epoch milliseconds, so a raw 1500 gives one and a half
        /// seconds past the epoch. The DateTime has Kind Unspecified but holds UTC. Values outside
        /// the range FromUnixTimeMilliseconds accepts, including those turned negative by the cast
        /// to long, throw ArgumentOutOfRangeException.
        /// </summary>
        public DateTime StartedTime
        {
            get
            {
                return DateTimeOffset.FromUnixTimeMilliseconds((long)GetStartedTime()).DateTime;
            }
        }
        /// <summary>
        /// Uses the same millisecond conversion for the last update time.
        /// </summary>
        public DateTime UpdatedTime
        {
            get
            {
                return DateTimeOffset.FromUnixTimeMilliseconds((long)GetUpdatedTime()).DateTime;
            }
        }


        /// <summary>
        /// The as cast yields null for an object that is not an Installation, and the typed
        /// overload reports that as not equal.
        /// </summary>
        public override bool Equals(object i_obj)
        {
            return Equals(i_obj as Installation);
        }

        /// <summary>
        /// The checks run in order: null, then the reference shortcut (which skips the native
        /// call), then the exact runtime type so that a subclass never equals its base, and finally
        /// the native comparison. If this wrapper is disposed and the other is a different object,
        /// the native comparison throws.
        /// </summary>
        public bool Equals(Installation i_asset)
        {
            if (i_asset is null)
            {
                return false;
            }

            if (ReferenceEquals(this, i_asset))
            {
                return true;
            }

            if (GetType() != i_asset.GetType())
            {
                return false;
            }

            return IsEqual(i_asset);
        }

        /// <summary>
        /// The hash is computed from a freshly fetched AssetSet, so it throws
        /// NullReferenceException once this wrapper is disposed.
        /// </summary>
        public override int GetHashCode()
        {
            return GetAssets().GetHashCode();
        }

        /// <summary>
        /// null == null is true and null == x is false; x == null reaches Equals, which returns
        /// false.
        /// </summary>
        public static bool operator ==(Installation lhs, Installation rhs)
        {
            if (lhs is null)
            {
                if (rhs is null)
                {
                    return true;
                }
                return false;
            }

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Defined through ==, so both operators share the same null rules.
        /// </summary>
        public static bool operator !=(Installation lhs, Installation rhs) => !(lhs == rhs);
    }
}
