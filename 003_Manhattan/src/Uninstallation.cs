using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public class Uninstallation : System.IDisposable, INativeReference
    {
        #region Auto-generated members. DO NOT EDIT.
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void UninstallationAdapter_Destruct(System.IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern System.IntPtr UninstallationAdapter_Construct_();

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void UninstallationAdapter_SetCallbackInformation(System.IntPtr self, System.IntPtr i_weakGCHandle, AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnStartedFunction i_onStartedFunction, OnFinishedFunction i_onFinishedFunction);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern System.IntPtr UninstallationAdapter_Start(System.IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern System.IntPtr UninstallationAdapter_Pause(System.IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern System.IntPtr UninstallationAdapter_Resume(System.IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern System.IntPtr UninstallationAdapter_Cancel(System.IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool UninstallationAdapter_GetIsActive(System.IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool UninstallationAdapter_GetIsPaused(System.IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool UninstallationAdapter_GetIsFinished(System.IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool UninstallationAdapter_GetIsCancelled(System.IntPtr self);

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern System.IntPtr UninstallationAdapter_GetResult(System.IntPtr self);

        [DoNotSerialize]
        System.IntPtr INativeReference.Self
        {
            get { return self; }
        }

        protected event System.Action Disposing;
        #endregion

        internal Uninstallation(System.IntPtr _self)
        {
            InitSelf(_self);
        }

        private System.IntPtr mWeakGCHandle = System.IntPtr.Zero;

        private void OnInitSelf()
        {
            this.mWeakGCHandle = GCHandleReferenceCounter.Retain(this, System.Runtime.InteropServices.GCHandleType.Weak);
            this.SetCallbackInformation(
                this.mWeakGCHandle,
                Static_AllocStrongGCHandle,
                Static_FreeGCHandle,
                Static_OnStarted,
                Static_OnFinished);
        }

        internal void InitSelf(System.IntPtr _self)
        {
            self = _self;
            OnInitSelf();
        }

        internal System.IntPtr GetCPlusPlusInstance()
        {
            return self;
        }

        void CloseHandle()
        {
            if (self == System.IntPtr.Zero)
            {
                return;
            }

            UninstallationAdapter_Destruct(self);
            self = System.IntPtr.Zero;
            GCHandleReferenceCounter.Release(mWeakGCHandle);

            if (m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction.IsAllocated)
            {
                m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction.Free();
            }

            if (m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction.IsAllocated)
            {
                m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction.Free();
            }

            if (m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnStartedFunction.IsAllocated)
            {
                m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnStartedFunction.Free();
            }

            if (m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction.IsAllocated)
            {
                m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction.Free();
            }
        }

        void System.IDisposable.Dispose()
        {
            Dispose2(true);
            System.GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            (this as System.IDisposable).Dispose();
        }

        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (this.Disposing != null)
                        this.Disposing();
                }

                CloseHandle();
                disposed = true;
            }
        }

        ~Uninstallation()
        {
            Dispose2(false);
        }

        internal virtual void ConstructNative()
        {
            InitSelf(UninstallationAdapter_Construct_());
        }

        public Uninstallation()
        {
            ConstructNative();
        }

        [DoNotSerialize]
        private System.IntPtr self;

        private bool disposed = false;

        #region GC Handles

        private System.Runtime.InteropServices.GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction;

        private System.Runtime.InteropServices.GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction;

        private System.Runtime.InteropServices.GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnStartedFunction;

        private System.Runtime.InteropServices.GCHandle m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction;

        #endregion

        internal void SetCallbackInformation(System.IntPtr i_weakGCHandle, AllocStrongGCHandleFunction i_allocStrongGCHandleFunction, FreeGCHandleFunction i_freeGCHandleFunction, OnStartedFunction i_onStartedFunction, OnFinishedFunction i_onFinishedFunction)
        {
            System.Runtime.InteropServices.GCHandle previousAllocStrongGCHandleFunction = m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction;
            m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_AllocStrongGCHandleFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_allocStrongGCHandleFunction);

            System.Runtime.InteropServices.GCHandle previousFreeGCHandleFunction = m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction;
            m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_FreeGCHandleFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_freeGCHandleFunction);

            System.Runtime.InteropServices.GCHandle previousOnStartedFunction = m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnStartedFunction;
            m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnStartedFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_onStartedFunction);

            System.Runtime.InteropServices.GCHandle previousOnFinishedFunction = m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction;
            m_gcHandle_SetCallbackInformationSystem_IntPtr_AllocStrongGCHandleFunction_FreeGCHandleFunction_OnStartedFunction_OnFinishedFunction_Uninstallation_OnFinishedFunction = System.Runtime.InteropServices.GCHandle.Alloc(i_onFinishedFunction);

            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }

            UninstallationAdapter_SetCallbackInformation(((INativeReference)this).Self, i_weakGCHandle, i_allocStrongGCHandleFunction, i_freeGCHandleFunction, i_onStartedFunction, i_onFinishedFunction);

            if (previousAllocStrongGCHandleFunction.IsAllocated)
            {
                previousAllocStrongGCHandleFunction.Free();
            }

            if (previousFreeGCHandleFunction.IsAllocated)
            {
                previousFreeGCHandleFunction.Free();
            }

            if (previousOnStartedFunction.IsAllocated)
            {
                previousOnStartedFunction.Free();
            }

            if (previousOnFinishedFunction.IsAllocated)
            {
                previousOnFinishedFunction.Free();
            }
        }

        #region Delegates

        public delegate System.IntPtr AllocStrongGCHandleFunction(System.IntPtr i_weakHandle);

        public delegate void FreeGCHandleFunction(System.IntPtr i_strongHandle);

        public delegate void OnFinishedFunction(System.IntPtr i_weakHandle, System.IntPtr i_finishedEventData);

        public delegate void OnStartedFunction(System.IntPtr i_weakHandle, System.IntPtr i_startedEventData);

        #endregion

        public Result Start()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }

            System.IntPtr rvPointer = default(System.IntPtr);

            rvPointer = UninstallationAdapter_Start(((INativeReference)this).Self);

            if (rvPointer == System.IntPtr.Zero)
            {
                return null;
            }

            Result rv = new Result(rvPointer);

            return rv;
        }

        public Result Pause()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }

            System.IntPtr rvPointer = default(System.IntPtr);

            rvPointer = UninstallationAdapter_Pause(((INativeReference)this).Self);

            if (rvPointer == System.IntPtr.Zero)
            {
                return null;
            }

            Result rv = new Result(rvPointer);

            return rv;
        }

        public Result Resume()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }

            System.IntPtr rvPointer = default(System.IntPtr);

            rvPointer = UninstallationAdapter_Resume(((INativeReference)this).Self);

            if (rvPointer == System.IntPtr.Zero)
            {
                return null;
            }

            Result rv = new Result(rvPointer);

            return rv;
        }

        public Result Cancel()
        {
            if (((INativeReference)this).Self == System.IntPtr.Zero)
            {
                throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
            }

            System.IntPtr rvPointer = default(System.IntPtr);

            rvPointer = UninstallationAdapter_Cancel(((INativeReference)this).Self);

            if (rvPointer == System.IntPtr.Zero)
            {
                return null;
            }

            Result rv = new Result(rvPointer);

            return rv;
        }

        public bool IsActive
        {
            get
            {
                if (((INativeReference)this).Self == System.IntPtr.Zero)
                {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }

                return UninstallationAdapter_GetIsActive(((INativeReference)this).Self);
            }
        }

        public bool IsPaused
        {
            get
            {
                if (((INativeReference)this).Self == System.IntPtr.Zero)
                {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }

                return UninstallationAdapter_GetIsPaused(((INativeReference)this).Self);
            }
        }

        public bool IsFinished
        {
            get
            {
                if (((INativeReference)this).Self == System.IntPtr.Zero)
                {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }

                return UninstallationAdapter_GetIsFinished(((INativeReference)this).Self);
            }
        }

        public bool IsCancelled
        {
            get
            {
                if (((INativeReference)this).Self == System.IntPtr.Zero)
                {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }

                return UninstallationAdapter_GetIsCancelled(((INativeReference)this).Self);
            }
        }

        public Result Result
        {
            get
            {
                if (((INativeReference)this).Self == System.IntPtr.Zero)
                {
                    throw new System.NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }

                System.IntPtr rvPointer = UninstallationAdapter_GetResult(((INativeReference)this).Self);

                if (rvPointer == System.IntPtr.Zero)
                {
                    return null;
                }

                Result rv = new Result(rvPointer);

                return rv;
            }
        }

        [MonoPInvokeCallback(typeof(AllocStrongGCHandleFunction))]
        static System.IntPtr Static_AllocStrongGCHandle(System.IntPtr i_weakHandle)
        {
            Uninstallation obj = (Uninstallation)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);

            if (obj != null)
            {
                return GCHandleReferenceCounter.Retain(obj);
            }

            return System.IntPtr.Zero;
        }

        [MonoPInvokeCallback(typeof(FreeGCHandleFunction))]
        static void Static_FreeGCHandle(System.IntPtr i_strongHandle)
        {
            GCHandleReferenceCounter.Release(i_strongHandle);
        }

        public class StartedEventData
        {
            internal StartedEventData(System.IntPtr _self)
            {
                mImpl = new UninstallationStartedEventData_private(_self);
            }

            public AssetSet Context
            {
                get
                {
                    return mImpl.GetContext();
                }
            }

            internal void Dispose()
            {
                mImpl.Dispose();
            }

            UninstallationStartedEventData_private mImpl;
        }

        [MonoPInvokeCallback(typeof(OnStartedFunction))]
        static void Static_OnStarted(System.IntPtr i_weakHandle, System.IntPtr i_startedEventData)
        {
            Uninstallation obj = (Uninstallation)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);

            if (obj != null)
            {
                StartedEventData eventData = new StartedEventData(i_startedEventData);

                obj.OnStarted?.Invoke(obj, eventData);

                eventData.Dispose();
            }
        }

        public event EventHandler<StartedEventData> OnStarted;

        public class FinishedEventData
        {
            internal FinishedEventData(System.IntPtr _self)
            {
                mImpl = new UninstallationFinishedEventData_private(_self);
            }

            public AssetSet Context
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

            public Result Result
            {
                get
                {
                    return mImpl.GetResult();
                }
            }

            public CancellationReason CancellationReason
            {
                get
                {
                    return mImpl.GetCancellationReason();
                }
            }

            internal void Dispose()
            {
                mImpl.Dispose();
            }

            UninstallationFinishedEventData_private mImpl;
        }

        [MonoPInvokeCallback(typeof(OnFinishedFunction))]
        static void Static_OnFinished(System.IntPtr i_weakHandle, System.IntPtr i_finishedEventData)
        {
            Uninstallation obj = (Uninstallation)GCHandleReferenceCounter.GetObjectFromHandle(i_weakHandle);

            if (obj != null)
            {
                FinishedEventData eventData = new FinishedEventData(i_finishedEventData);

                obj.OnFinished?.Invoke(obj, eventData);

                eventData.Dispose();
            }
        }

        public event EventHandler<FinishedEventData> OnFinished;
    }
}
