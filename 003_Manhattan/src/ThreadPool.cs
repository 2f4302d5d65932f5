/*
 * Wraps a native thread pool from nativeengine.dll whose thread count and priority can be read and
 * changed after construction. The public constructors create the native object through the virtual
 * ConstructNative overloads. The internal pointer constructor wraps a pool that already exists, as
 * ThreadPoolConfiguration's getters do. Each property accessor checks for a released pointer and
 * then forwards straight to native code, so nothing is cached in managed memory. Disposal passes
 * the pointer to ThreadPoolAdapter_Destruct once and zeroes it.
 */
using System;
using System.Runtime.InteropServices;

namespace Manhattan
{
    public class ThreadPool : IDisposable, INativeReference
    {
        #region PrivateCPlusPlusMethods
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ThreadPoolAdapter_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ThreadPoolAdapter_Construct_();
        /// <summary>
        /// ThreadPriority crosses as its underlying integer value, so the managed and native enum
        /// numbering have to match.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr ThreadPoolAdapter_Construct_uint_ThreadPriority(uint i_numThreads, ThreadPriority i_priority);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ThreadPoolAdapter_SetNumThreads(IntPtr self, uint i_numThreads);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint ThreadPoolAdapter_GetNumThreads(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void ThreadPoolAdapter_SetPriority(IntPtr self, ThreadPriority i_priority);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern ThreadPriority ThreadPoolAdapter_GetPriority(IntPtr self);
        #endregion // PrivateCPlusPlusMethods

        #region PrivateMembers
        /// <summary>
        /// IntPtr.Zero means released; every property accessor checks it.
        /// </summary>
        [DoNotSerialize]
        private IntPtr self;
        private bool disposed = false;

        [DoNotSerialize]
        IntPtr INativeReference.Self
        {
            get { return self; }
        }
        #endregion // PrivateMembers

        #region DisposeManagedResources
        /// <summary>
        /// Raised only by explicit disposal, while the pointer is still valid.
        /// </summary>
        protected event Action Disposing;
        #endregion // DisposeManagedResources

        #region PrivateConstructors
        internal ThreadPool(IntPtr _self)
        {
            InitSelf(_self);
        }
        internal void InitSelf(IntPtr _self)
        {
            self = _self;
        }
        #endregion // PrivateConstructors

        #region PrivateMethods
        internal IntPtr GetCPlusPlusInstance()
        {
            return self;
        }
        /// <summary>
        /// After the destruct call, self is set to zero so the property guards throw from then on.
        /// </summary>
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                ThreadPoolAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }
        #endregion // PrivateMethods

        #region IDisposable
        void IDisposable.Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Explicit disposal raises Disposing before releasing the pointer; the finalizer path only
        /// releases it.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources
                    var handler = Disposing;
                    if (handler != null)
                    {
                        handler();
                    }
                }
                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Releases the native pool if Dispose was never called.
        /// </summary>
        ~ThreadPool()
        {
            Dispose2(false);
        }
        #endregion // IDisposable

        #region Constructors
        #region DefaultConstructor
        /// <summary>
        /// This is virtual and called from the constructor, so a derived override runs before the
        /// derived constructor's body. The returned pointer is stored without a zero check.
        /// </summary>
        internal virtual void ConstructNative()
        {
            InitSelf(ThreadPoolAdapter_Construct_());
        }
        public ThreadPool()
        {
            ConstructNative();
        }
        #endregion // DefaultConstructor
        #region ConstructorDefinitionpublic ThreadPool(uint numThreads, ThreadPriority priority)

        /// <summary>
        /// Passes the count and priority to native code with no checks here.
        /// </summary>
        internal virtual void ConstructNative(uint i_numThreads, ThreadPriority i_priority)
        {
            InitSelf(ThreadPoolAdapter_Construct_uint_ThreadPriority(i_numThreads, i_priority));
        }
        public ThreadPool(uint i_numThreads, ThreadPriority i_priority)
        {
            ConstructNative(i_numThreads, i_priority);
        }
        #endregion // ConstructorDefinitionpublic ThreadPool(uint numThreads, ThreadPriority priority)
        #endregion // Constructors

        #region Properties
        #region NumThreads
        public uint NumThreads
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                return ThreadPoolAdapter_GetNumThreads(((INativeReference)this).Self);
            }
            // There is no range check in managed code, so 0 or any other uint goes straight to
            // native code.
            set
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                ThreadPoolAdapter_SetNumThreads(((INativeReference)this).Self, value);
            }
        }
        #endregion // NumThreads
        #region Priority
        public ThreadPriority Priority
        {
            get
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                return ThreadPoolAdapter_GetPriority(((INativeReference)this).Self);
            }
            // Any value of the enum type, including one outside its named members, is forwarded
            // unchanged.
            set
            {
                if(((INativeReference)this).Self == IntPtr.Zero)
                {
                    throw new NullReferenceException("Attempted to call Exposed C# function, but C++ memory has been released!");
                }
                ThreadPoolAdapter_SetPriority(((INativeReference)this).Self, value);
            }
        }
        #endregion // Priority
        #endregion // Properties
    }
}
