/*
 * Wraps objects in nativeengine.dll behind managed classes that each hold a native pointer and
 * forward every query through cdecl P/Invoke calls. SocialEvent reads one event's fields; each
 * string field takes two native calls, one for a size and one that fills a StringBuilder of that
 * capacity. SocialEventsObserver pins three managed list actions with GCHandles and passes their
 * pointers, plus one static callback, to the native constructor. That callback turns a native
 * pointer array into SocialEvent wrappers and runs whichever action the handle names. CRMSystem
 * forwards CRM calls on its inherited pointer and turns asynchronous config requests into Tasks by
 * sending a GCHandle to a completion action through native code and back.
 */
using Newtonsoft.Json.Linq;
using reactor;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

namespace lannelia
{
    /// <summary>
    /// Holds one native event pointer. Disposal or finalization destructs the native object once
    /// and zeroes the pointer.
    /// </summary>
    public class SocialEvent : IDisposable, INativeReference
    {

        /// <summary>
        /// Returned directly by SocialEventAdapter_GetStatus as the underlying integer, so the
        /// order of these members must match the native values.
        /// </summary>
        public enum EventStatus
        {
            UNSPECIFIED,
            UNSTARTED,
            STARTED
        }

        /// <summary>
        /// Returned directly by SocialEventAdapter_GetType, so member order must match the native
        /// numbering.
        /// </summary>
        public enum EventType
        {
            ADVERTISING,
            ELIGIBLE,
            PARTICIPATING
        }

        /// <summary>
        /// Every import takes the native event pointer first. None of them checks it, so calls
        /// after disposal pass a zero pointer.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void SocialEventAdapter_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern SocialEvent.EventStatus SocialEventAdapter_GetStatus(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern SocialEvent.EventType SocialEventAdapter_GetType(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetStartDate(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetEndDate(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetParticipateStartDate(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetParticipateEndDate(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern int SocialEventAdapter_GetVersion(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern int SocialEventAdapter_GetUserRelativeDuration(IntPtr self);
        /// <summary>
        /// The size imports return the capacity that the matching string getter's StringBuilder is
        /// created with before the fill call.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetEventIDSize(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetEventNameSize(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetCategorySize(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetDescriptionSize(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetBatchingTagSize(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetLinkingTagSize(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint SocialEventAdapter_GetInternalJsonStringSize(IntPtr self);
        /// <summary>
        /// With an LPStr StringBuilder, the marshaler hands native code an ANSI buffer of the
        /// builder's capacity and copies the text back after the call.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void SocialEventAdapter_GetEventID(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void SocialEventAdapter_GetEventName(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void SocialEventAdapter_GetCategory(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void SocialEventAdapter_GetDescription(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void SocialEventAdapter_GetBatchingTag(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void SocialEventAdapter_GetLinkingTag(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void SocialEventAdapter_GetInternalJsonString(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] StringBuilder ret);

        public string EventID
        {
            get
            {
                // The size is read first so the buffer is large enough. The cast to int requires
                // the size to fit in an int, because a negative capacity makes the StringBuilder
                // constructor throw.
                uint stringSize = GetEventIDSize();
                StringBuilder ret = new StringBuilder((int)stringSize);
                GetEventID(ret);
                return ret.ToString();
            }
        }

        public string EventName
        {
            get
            {
                uint stringSize = GetEventNameSize();
                StringBuilder ret = new StringBuilder((int)stringSize);
                GetEventName(ret);
                return ret.ToString();
            }
        }

        public string Category
        {
            get
            {
                uint stringSize = GetCategorySize();
                StringBuilder ret = new StringBuilder((int)stringSize);
                GetCategory(ret);
                return ret.ToString();
            }
        }

        public string Description
        {
            get
            {
                uint stringSize = GetDescriptionSize();
                StringBuilder ret = new StringBuilder((int)stringSize);
                GetDescription(ret);
                return ret.ToString();
            }
        }

        public string BatchingTag
        {
            get
            {
                uint stringSize = GetBatchingTagSize();
                StringBuilder ret = new StringBuilder((int)stringSize);
                GetBatchingTag(ret);
                return ret.ToString();
            }
        }

        public string LinkingTag
        {
            get
            {
                uint stringSize = GetLinkingTagSize();
                StringBuilder ret = new StringBuilder((int)stringSize);
                GetLinkingTag(ret);
                return ret.ToString();
            }
        }

        /// <summary>
        /// Returns the same text that InternalJson parses, without parsing it.
        /// </summary>
        public string InternalJsonStr
        {
            get
            {
                uint stringSize = GetInternalJsonStringSize();
                StringBuilder ret = new StringBuilder((int)stringSize);
                GetInternalJsonString(ret);
                return ret.ToString();
            }
        }

        /// <summary>
        /// Refetches and reparses on each read, making two native calls and returning a new JObject
        /// each time. JObject.Parse throws if the text is not a JSON object.
        /// </summary>
        public JObject InternalJson
        {
            get
            {
                uint stringSize = GetInternalJsonStringSize();
                StringBuilder ret = new StringBuilder((int)stringSize);
                GetInternalJsonString(ret);
                return JObject.Parse(ret.ToString());
            }
        }

        /// <summary>
        /// Zero once CloseHandle has run. Every native call reads this field through
        /// INativeReference.Self.
        /// </summary>
        [DoNotSerialize] private IntPtr self;
        [DoNotSerialize] IntPtr INativeReference.Self { get { return this.self; } }

        /// <summary>
        /// Raised only on explicit disposal, before the native object is destructed, never from the
        /// finalizer.
        /// </summary>
        protected event Action Disposing;
        // Methods

        public SocialEvent(IntPtr _self)
        {
            // Only stores the pointer and creates no native object. This wrapper still destructs
            // that object when it is disposed or finalized.
            InitSelf(_self);
        }

        public void InitSelf(IntPtr _self)
        {
            this.self = _self;
        }

        public IntPtr GetCPlusPlusInstance()
        {
            return self;
        }

        private void CloseHandle()
        {
            // The zero check makes a second close a no-op.
            if (self != IntPtr.Zero)
            {
                SocialEventAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The explicit interface method does the work; the public Dispose only casts and calls it.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose2(disposing: true);
            // Disposal already released the native object, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }
        /// <summary>
        /// Set after the first Dispose2, so later calls from either Dispose or the finalizer do
        /// nothing.
        /// </summary>
        private bool disposed;
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                // Handlers run only when disposing is true, because a finalizer may run after
                // other managed objects are already finalized.
                if (disposing)
                {
                    var handler = Disposing;
                    if (handler != null)
                        handler();
                }
                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Destructs the native object if Dispose was never called.
        /// </summary>
        ~SocialEvent()
        {
            Dispose2(disposing: false);
        }
        //  Function declares

        private uint GetEventIDSize()
        {
            return SocialEventAdapter_GetEventIDSize(((INativeReference)this).Self);
        }

        private uint GetEventNameSize()
        {
            return SocialEventAdapter_GetEventNameSize(((INativeReference)this).Self);
        }

        private uint GetCategorySize()
        {
            return SocialEventAdapter_GetCategorySize(((INativeReference)this).Self);
        }

        private uint GetDescriptionSize()
        {
            return SocialEventAdapter_GetDescriptionSize(((INativeReference)this).Self);
        }

        private uint GetBatchingTagSize()
        {
            return SocialEventAdapter_GetBatchingTagSize(((INativeReference)this).Self);
        }

        private uint GetLinkingTagSize()
        {
            return SocialEventAdapter_GetLinkingTagSize(((INativeReference)this).Self);
        }

        private uint GetInternalJsonStringSize()
        {
            return SocialEventAdapter_GetInternalJsonStringSize(((INativeReference)this).Self);
        }

        private void GetEventID([MarshalAs(UnmanagedType.LPStr)] StringBuilder ret)
        {
            SocialEventAdapter_GetEventID(((INativeReference)this).Self, ret);
        }

        private void GetEventName([MarshalAs(UnmanagedType.LPStr)] StringBuilder ret)
        {
            SocialEventAdapter_GetEventName(((INativeReference)this).Self, ret);
        }

        private void GetCategory([MarshalAs(UnmanagedType.LPStr)] StringBuilder ret)
        {
            SocialEventAdapter_GetCategory(((INativeReference)this).Self, ret);
        }

        private void GetDescription([MarshalAs(UnmanagedType.LPStr)] StringBuilder ret)
        {
            SocialEventAdapter_GetDescription(((INativeReference)this).Self, ret);
        }

        private void GetBatchingTag([MarshalAs(UnmanagedType.LPStr)] StringBuilder ret)
        {
            SocialEventAdapter_GetBatchingTag(((INativeReference)this).Self, ret);
        }

        private void GetLinkingTag([MarshalAs(UnmanagedType.LPStr)] StringBuilder ret)
        {
            SocialEventAdapter_GetLinkingTag(((INativeReference)this).Self, ret);
        }

        private void GetInternalJsonString([MarshalAs(UnmanagedType.LPStr)] StringBuilder ret)
        {
            SocialEventAdapter_GetInternalJsonString(((INativeReference)this).Self, ret);
        }

        /// <summary>
        /// Every scalar property calls into native code on each read; nothing is cached.
        /// </summary>
        public EventStatus Status
        {
            get { return SocialEventAdapter_GetStatus(((INativeReference)this).Self); }
        }

        public uint StartDate
        {
            get { return SocialEventAdapter_GetStartDate(((INativeReference)this).Self); }
        }

        public uint EndDate
        {
            get { return SocialEventAdapter_GetEndDate(((INativeReference)this).Self); }
        }

        public uint ParticipateStartDate
        {
            get { return SocialEventAdapter_GetParticipateStartDate(((INativeReference)this).Self); }
        }

        public int UserRelativeDuration
        {
            get { return SocialEventAdapter_GetUserRelativeDuration(((INativeReference)this).Self); }
        }

        public int Version
        {
            get { return SocialEventAdapter_GetVersion(((INativeReference)this).Self); }
        }

        public uint ParticipateEndDate
        {
            get { return SocialEventAdapter_GetParticipateEndDate(((INativeReference)this).Self); }
        }

        public SocialEvent.EventType Type
        {
            get { return SocialEventAdapter_GetType(((INativeReference)this).Self); }
        }
        /// <summary>
        /// Native code passes a pointer to an array of event pointers, its length, and a GCHandle
        /// pointer that names the target action.
        /// </summary>
        public delegate void SocialEventObserverCB(IntPtr list_items, int list_size, IntPtr del);
    }

    public class SocialEventsObserver : IDisposable, INativeReference
    {
        /// <summary>
        /// Kept in a field so the delegate stays reachable while native code holds its function
        /// pointer.
        /// </summary>
        private SocialEvent.SocialEventObserverCB observerCallback;
        /// <summary>
        /// Each handle keeps its action alive and gives native code a stable pointer to send back
        /// as del.
        /// </summary>
        private GCHandle changedHandle;
        private GCHandle newHandle;
        private GCHandle removedHandle;
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void SocialEventsObserverAdapter_Destruct(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern IntPtr SocialEventsObserverAdapter_Construct_SocialEvent_SocialEventObserverCB_System_IntPtr_System_IntPtr_System_IntPtr(SocialEvent.SocialEventObserverCB observerCB, IntPtr changedDel, IntPtr newDel, IntPtr removedDel);
        /// <summary>
        /// The handles and the delegate field are set before ConstructNative, so everything native
        /// code can call back with exists before the native observer does.
        /// </summary>
        public SocialEventsObserver(Action<List<SocialEvent>> changedCB, Action<List<SocialEvent>> newCB, Action<List<SocialEvent>> removedCB)
        {
            this.changedHandle = GCHandle.Alloc(changedCB);
            this.newHandle = GCHandle.Alloc(newCB);
            this.removedHandle = GCHandle.Alloc(removedCB);
            this.observerCallback = SocialObserverCallback;
            ConstructNative(this.observerCallback, GCHandle.ToIntPtr(this.changedHandle), GCHandle.ToIntPtr(this.newHandle), GCHandle.ToIntPtr(this.removedHandle));
        }

        /// <summary>
        /// Static because one function serves all three lists; the del argument alone selects
        /// changed, new or removed.
        /// </summary>
        [MonoPInvokeCallback(typeof(SocialEvent.SocialEventObserverCB))]
        static void SocialObserverCallback(IntPtr list_items, int list_size, IntPtr del)
        {
            // For list_size 3, three pointers are copied into the array. A list_size of 0 yields
            // an empty list, and the action is still called with it.
            IntPtr[] eventsPointers = new IntPtr[list_size];
            Marshal.Copy(list_items, eventsPointers, 0, list_size);
            List<SocialEvent> socialEvents = new List<SocialEvent>();
            for (int eventIndex = 0; eventIndex < list_size; ++eventIndex)
            {
                // Each wrapper owns its pointer, so disposing or finalizing it calls
                // SocialEventAdapter_Destruct on that event.
                socialEvents.Add(new SocialEvent(eventsPointers[eventIndex]));
            }

            // Recovers a handle allocated in the constructor. If its target is not an
            // Action<List<SocialEvent>>, the as cast gives null and the call throws
            // NullReferenceException.
            GCHandle socialEventsHandle = GCHandle.FromIntPtr(del);
            (socialEventsHandle.Target as Action<List<SocialEvent>>)(socialEvents);
        }

        /// <summary>
        /// Holds the value returned by the native constructor, or a pointer given directly. It
        /// becomes zero after CloseHandle.
        /// </summary>
        [DoNotSerialize] private IntPtr self;
        [DoNotSerialize] IntPtr INativeReference.Self { get { return this.self; } }

        protected event Action Disposing;
        // Methods

        public SocialEventsObserver(IntPtr _self)
        {
            // Wraps an existing native observer without allocating handles, so OnDispose finds
            // none to free.
            InitSelf(_self);
        }

        public void InitSelf(IntPtr _self)
        {
            this.self = _self;
        }

        public IntPtr GetCPlusPlusInstance()
        {
            return self;
        }

        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                SocialEventsObserverAdapter_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose2(disposing: true);
            GC.SuppressFinalize(this);
        }
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Each handle is freed only if allocated, which covers the constructors that allocate
        /// none. Clearing the delegate field drops the last managed reference held here.
        /// </summary>
        void OnDispose(bool disposing)
        {
            if (this.changedHandle.IsAllocated)
                this.changedHandle.Free();
            if (this.newHandle.IsAllocated)
                this.newHandle.Free();
            if (this.removedHandle.IsAllocated)
                this.removedHandle.Free();
            this.observerCallback = null;
        }
        private bool disposed;
        protected virtual void Dispose2(bool disposing)
        {
            // Same single-run guard as in SocialEvent; Disposing handlers run only on explicit
            // disposal.
            if (!disposed)
            {
                if (disposing)
                {
                    var handler = Disposing;
                    if (handler != null)
                        handler();
                }
                CloseHandle();
                // Runs after CloseHandle, so the native observer is destructed before the handles
                // and the delegate that it calls back with are freed.
                OnDispose(disposing);
                disposed = true;
            }
        }

        /// <summary>
        /// Frees the native observer and the pinned handles if Dispose was never called.
        /// </summary>
        ~SocialEventsObserver()
        {
            Dispose2(disposing: false);
        }
        //  Function declares
        protected virtual void ConstructNative(SocialEvent.SocialEventObserverCB observerCB, IntPtr changedDel, IntPtr newDel, IntPtr removedDel)
        {
            // Stores the new native pointer as self. Because this is virtual and called from
            // constructors, an override runs before a subclass's constructor body.
            InitSelf(SocialEventsObserverAdapter_Construct_SocialEvent_SocialEventObserverCB_System_IntPtr_System_IntPtr_System_IntPtr(observerCB, changedDel, newDel, removedDel));
        }

        /// <summary>
        /// Passes caller-supplied pointers straight through. This instance allocates no handles and
        /// keeps no reference to observerCB, so the caller must keep that delegate alive.
        /// </summary>
        public SocialEventsObserver(SocialEvent.SocialEventObserverCB observerCB, IntPtr changedDel, IntPtr newDel, IntPtr removedDel)
        {
            ConstructNative(observerCB, changedDel, newDel, removedDel);
        }
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class OizysDll
    {
    }

    /// <summary>
    /// Forwards each call using the native pointer that the OnlineSystem base exposes through
    /// INativeReference.
    /// </summary>
    public class CRMSystem : OnlineSystem
    {
        /// <summary>
        /// Passed through CB_CRM_TriggerPointcut as an integer, so member order must match the
        /// native enumeration. CRM_ACTION_COUNT comes last.
        /// </summary>
        public enum ActionType
        {
            CRM_ACTION_POPUP,
            CRM_ACTION_GIFT,
            CRM_ACTION_GIFT_SECURED,
            CRM_ACTION_GIVE_BUNDLE,
            CRM_ACTION_GIVE_BUNDLE_SECURED,
            CRM_ACTION_LAUNCH_URL,
            CRM_ACTION_LAUNCH_STORE_ITEM,
            CRM_ACTION_NOTIFICATION_ICON,
            CRM_ACTION_NATIVE_POPUP,
            CRM_ACTION_LOCAL_NOTIFICATION,
            CRM_LISTENER_INITIALIZE_CRM,
            CRM_ACTION_GLADS_BANNER,
            CRM_ACTION_GLADS_INTERSTITIAL,
            CRM_ACTION_GLADS_INCENTIVIZED_VIDEO,
            CRM_ACTION_NATIVE_AD,
            CRM_ACTION_OFFERWALL_AD,
            CRM_LISTENER_DISPLAY_ADS_FAILED,
            CRM_LISTENER_DISPLAY_BANNER_FAILED,
            CRM_LISTENER_BANNER_STATE_CHANGE,
            CRM_LISTENER_FULLSCREEN_STATE_CHANGE,
            CRM_ACTION_COUNT,
        }


        /// <summary>
        /// Pairs the static TriggerPointcutCallback with del. del must be a GCHandle pointer to a
        /// Func&lt;ActionType, bool, string, int&gt;, or the callback's cast fails.
        /// </summary>
        public void RegisterTriggerPointcutCallback(IntPtr del)
        {
            RegisterTriggerPointcutCallback(TriggerPointcutCallback, del);
        }
        /// <summary>
        /// del must be a GCHandle pointer to an Action. The handle is not freed here or in the
        /// callback, so it stays valid for repeated refreshes.
        /// </summary>
        public void RegisterConfigRefreshedCallback(IntPtr del)
        {
            RegisterConfigRefreshedCallback(CrmConfigRefreshedCallback, del);
        }

        /// <summary>
        /// Example: GetCrmConfigAsync("x") pins a completion action, passes its pointer with "x" to
        /// native code and returns a pending task. The task completes only when a callback like
        /// GetConfigCallback, which matches the type RegisterCrmTaskCallback takes, receives that
        /// pointer.
        /// </summary>
        public Task<CrmConfigResponse> GetCrmConfigAsync(string selector)
        {
            TaskCompletionSource<CrmConfigResponse> completion = new TaskCompletionSource<CrmConfigResponse>();
            Action<CrmConfigResponse> completeAction = (CrmConfigResponse response) =>
            {
                // TrySetResult rather than SetResult, so a second delivery does not throw on a
                // completed task.
                completion.TrySetResult(response);
            };

            // While only native code holds the pointer, this handle is what keeps the lambda and
            // its TaskCompletionSource reachable.
            GCHandle completeActionHandle = GCHandle.Alloc(completeAction);
            GetCrmConfig(selector, GCHandle.ToIntPtr(completeActionHandle));
            return completion.Task;
        }

        [MonoPInvokeCallback(typeof(CB_GetCrmConfig_task))]
        static public void GetConfigCallback(bool success, string responseString, IntPtr del)
        {
            // Turns the pointer back into the action allocated in GetCrmConfigAsync and wraps both
            // arguments in a CrmConfigResponse.
            GCHandle completeActionHandle = GCHandle.FromIntPtr(del);
            Action<CrmConfigResponse> completeAction = completeActionHandle.Target as Action<CrmConfigResponse>;
            CrmConfigResponse response = new CrmConfigResponse();
            response.success = success;
            response.responseString = responseString;
            completeAction(response);
            // Freed after the action runs, so each handle serves one response. A second callback
            // with the same del would use a freed handle.
            completeActionHandle.Free();
        }

        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void CRMSystem_RegisterCrmTaskCallback(IntPtr self, CB_GetCrmConfig_task cb);
        /// <summary>
        /// The static field keeps the registered delegate reachable while native code holds its
        /// function pointer.
        /// </summary>
        static CB_GetCrmConfig_task s_RegisterCrmTaskCallbackCB_GetCrmConfig_task_CRMSystem_CB_GetCrmConfig_task;
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern int CRMSystem_RefreshConfigs(IntPtr self);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern int CRMSystem_LaunchPopUp(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string data);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void CRMSystem_TriggerPointcut(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string location, [MarshalAs(UnmanagedType.LPStr)] string jsonStr);
        /// <summary>
        /// The native bool is marshaled as a single byte.
        /// </summary>
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] [return: MarshalAs(UnmanagedType.U1)] private static extern bool CRMSystem_CheckActionAvailable(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string location, [MarshalAs(UnmanagedType.LPStr)] string jsonStr);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void CRMSystem_RegisterConfigRefreshedCallback(IntPtr self, CB_CRM_ConfigRefreshed cb, IntPtr del);
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void CRMSystem_RegisterTriggerPointcutCallback(IntPtr self, CB_CRM_TriggerPointcut cb, IntPtr del);
        /// <summary>
        /// These static fields each keep the latest registered delegate alive; a new registration
        /// replaces the old one.
        /// </summary>
        static CB_CRM_ConfigRefreshed s_RegisterConfigRefreshedCallbackCB_CRM_ConfigRefreshed_System_IntPtr_CRMSystem_CB_CRM_ConfigRefreshed;
        static CB_CRM_TriggerPointcut s_RegisterTriggerPointcutCallbackCB_CRM_TriggerPointcut_System_IntPtr_CRMSystem_CB_CRM_TriggerPointcut;
        [DllImport("nativeengine.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void CRMSystem_GetCrmConfig(IntPtr self, [MarshalAs(UnmanagedType.LPStr)] string selector, IntPtr del);

        // (void*) del
        public delegate void CB_CRM_ConfigRefreshed(IntPtr del);
        // (CRMSystem::ActionType, bool, const char*, void*)
        public delegate int CB_CRM_TriggerPointcut(ActionType crmActionType, bool success, string crmConfigString, IntPtr del);
        // (bool, const char*, void*)
        public delegate void CB_GetCrmConfig_task(bool success, string responseString, IntPtr del);

        /// <summary>
        /// Carries the success flag and raw response text of one config request to the task's
        /// consumer.
        /// </summary>
        public struct CrmConfigResponse
        {
            public bool success;
            public string responseString;
        }

        public CRMSystem(IntPtr _self)
            : base(_self)
        {
        }




        /// <summary>
        /// The static field is set before the native call so the delegate is already rooted when
        /// native code receives it.
        /// </summary>
        public void RegisterCrmTaskCallback(CB_GetCrmConfig_task cb)
        {
            s_RegisterCrmTaskCallbackCB_GetCrmConfig_task_CRMSystem_CB_GetCrmConfig_task = cb;
            CRMSystem_RegisterCrmTaskCallback(((INativeReference)this).Self, cb);
        }
        /// <summary>
        /// The native int result is returned unchanged.
        /// </summary>
        public int RefreshConfigs()
        {
            return CRMSystem_RefreshConfigs(((INativeReference)this).Self);
        }
        /// <summary>
        /// The native int result is returned unchanged.
        /// </summary>
        public int LaunchPopUp(string data)
        {
            return CRMSystem_LaunchPopUp(((INativeReference)this).Self, data);
        }
        public void TriggerPointcut(string location, string jsonStr)
        {
            CRMSystem_TriggerPointcut(((INativeReference)this).Self, location, jsonStr);
        }
        /// <summary>
        /// Returns the native answer for this location and JSON text, marshaled as a single byte.
        /// </summary>
        public bool CheckActionAvailable(string location, string jsonStr)
        {
            return CRMSystem_CheckActionAvailable(((INativeReference)this).Self, location, jsonStr);
        }
        /// <summary>
        /// Private. Callers go through the public overload, which supplies
        /// CrmConfigRefreshedCallback as cb.
        /// </summary>
        private void RegisterConfigRefreshedCallback(CB_CRM_ConfigRefreshed cb, IntPtr del)
        {
            s_RegisterConfigRefreshedCallbackCB_CRM_ConfigRefreshed_System_IntPtr_CRMSystem_CB_CRM_ConfigRefreshed = cb;
            CRMSystem_RegisterConfigRefreshedCallback(((INativeReference)this).Self, cb, del);
        }
        private void RegisterTriggerPointcutCallback(CB_CRM_TriggerPointcut cb, IntPtr del)
        {
            s_RegisterTriggerPointcutCallbackCB_CRM_TriggerPointcut_System_IntPtr_CRMSystem_CB_CRM_TriggerPointcut = cb;
            CRMSystem_RegisterTriggerPointcutCallback(((INativeReference)this).Self, cb, del);
        }
        /// <summary>
        /// The del pointer goes to native code untouched and is expected back in the task callback.
        /// </summary>
        private void GetCrmConfig(string selector, IntPtr del)
        {
            CRMSystem_GetCrmConfig(((INativeReference)this).Self, selector, del);
        }


        [MonoPInvokeCallback(typeof(CB_CRM_ConfigRefreshed))]
        static void CrmConfigRefreshedCallback(IntPtr del) {
             // The handle target must be an Action; a different type gives null and the call
             // throws NullReferenceException.
             Action a = GCHandle.FromIntPtr(del).Target as Action;
             a();
         }
         [MonoPInvokeCallback(typeof(CB_CRM_TriggerPointcut))]
         static int TriggerPointcutCallback(ActionType actionType, bool result, string jsonData, IntPtr del) {
             // The Func's int result is returned to native code as the callback's result.
             Func<ActionType, bool, string, int> a = GCHandle.FromIntPtr(del).Target as Func<ActionType, bool, string, int>;
             return a(actionType, result, jsonData);
         }
    }
}
