/*
 * Wraps a natively constructed object as an engine system and routes the native callbacks back
 * into managed code. The constructor creates the native object and registers static callback
 * methods for render events, texture lookup, loading begin and end, zip push and pop, and screen
 * connection. Each static callback looks up the registered MenuManager through GameApplication and
 * forwards to an instance method. OnCreate initializes the native side with the game definition's
 * glue config and sets up FlashEngine; OnUpdate collects unused native wrappers and advances
 * timers; OnDestroy tears FlashEngine down. Between the begin-loading and end-loading callbacks,
 * file requests for .swf paths push zip archives, and all of them are popped when loading ends.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Lists the systems this one depends on; GameDefinitionSystem is read in OnCreate to get the
    /// initialization parameters.
    /// </summary>
    [DependsOn(typeof(GameDefinitionSystem))]
    [DependsOn(typeof(InputManager))]
    [DependsOn(typeof(ColladaManager))]
    [DependsOn(typeof(GraphicsSystem))]
    [DependsOn(typeof(PerformanceOptionSystem))]
    public class MenuManager : ISystem, IDisposable, INativeReference
    {
        /// <summary>
        /// Handle to the native object. Zero means it was never constructed or has already been
        /// destroyed, and the Self getter throws in that state.
        /// </summary>
        [Templates.TemplateIgnore(true)]
        private IntPtr self;
        /// <summary>
        /// Set once Dispose2 has run, so a second dispose does nothing.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// When false, CloseHandle leaves the native object alive and InitSelf suppresses the
        /// finalizer.
        /// </summary>
        private bool autoDestroy = true;

        /// <summary>
        /// Every native entry point uses cdecl and takes the handle as its first argument;
        /// Construct returns a new handle and Destruct frees one.
        /// </summary>
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_Destruct(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MenuManager_Construct();
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_Initialize_private(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_ClearFonts(IntPtr self);

        /// <summary>
        /// Passes the managed delegates to native code as function pointers, which native code can
        /// later call back.
        /// </summary>
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetOnGameSwfRenderEventProc(IntPtr self, OnGameSwfRenderProc onGameSwfBeforeRenderProc, OnGameSwfRenderProc onGameSwfAfterRenderProc);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetOnGetFile_private(IntPtr self, OnGetFile onGetFile);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetOnLoading(IntPtr self, OnLoading onBeginLoading, OnLoading onEndLoading);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetGetTextureProc(IntPtr self, GetTextureProc getTextureProc);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetPushZip(IntPtr self, PushZip pushZipProc);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetPopZip(IntPtr self, PopZip popZipProc);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetScreenConnectionCallbacks(IntPtr self, OnScreenConnectedFunction connected,
            OnScreenDisconnectedFunction disconnected);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_ExitApp(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_ShowCannotGoBack(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_RestartAppAndroid(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_MinimizeAppAndroid(IntPtr self);

        /// <summary>
        /// Native bools are marshalled as a single byte, both as the getter's return value and as
        /// the setter's parameter.
        /// </summary>
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuManager_GetUseLowResMenu(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetUseLowResMenu(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool useLowResMenu);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MenuManager_GetGlyphTextureSize(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetGlyphTextureSize(IntPtr self, int glyphTextureSize);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern float MenuManager_GetFontScale(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetFontScale(IntPtr self, float fontScale);

        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuManager_GetInvertAlignmentRTL(IntPtr self);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetInvertAlignmentRTL(IntPtr self, [MarshalAs(UnmanagedType.U1)]bool invertAlignmentRTL);

        /// <summary>
        /// Language and initialization parameter strings are passed with default string
        /// marshalling.
        /// </summary>
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MenuManager_SetLanguage_private(IntPtr self, string language);
        [DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MenuManager_SetInitializationParameters_private(IntPtr self, string initializationParametersStr);

		/// <summary>
		/// The four integers are forwarded unchanged, and the native result is returned as a
		/// one-byte bool.
		/// </summary>
		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool MenuManager_showPlusOneButton(IntPtr self, int size, int annotation, int left, int top);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern void MenuManager_hidePlusOneButton(IntPtr self);

		[DllImport("nativeengine", CallingConvention = CallingConvention.Cdecl)]
		private static extern int MenuManager_getPlusOneButtonStatus(IntPtr self);

        /// <summary>
        /// Command list handle that is created in OnCreate and destroyed in OnDestroy; it is zero
        /// outside that window.
        /// </summary>
        IntPtr cleanUpCommandList = IntPtr.Zero;
        public delegate void OnGameSwfRenderProc();
        /// <summary>
        /// These delegates are held in fields so they stay reachable while native code keeps their
        /// function pointers. If one were collected, native code would be left calling a dangling
        /// pointer.
        /// </summary>
        protected OnGameSwfRenderProc GameSwfBeforeRenderDelegate = _OnGameSwfBeforeRender;
        protected OnGameSwfRenderProc GameSwfAfterRenderDelegate = _OnGameSwfAfterRender;
        public delegate IntPtr GetTextureProc(string exportName);
        protected GetTextureProc GetTextureDelegate = _GetTexture;
        public delegate IntPtr OnGetFile(string path);
        public delegate void OnLoading();
        public delegate void OnScreenConnectedFunction();
        public delegate void OnScreenDisconnectedFunction();
        public delegate void PopZip();
        /// <summary>
        /// The needsBuildOnWin flag is marshalled as one byte when native code calls in.
        /// </summary>
        public delegate bool PushZip(string relativePath, [MarshalAs(UnmanagedType.U1)]bool needsBuildOnWin);

        /// <summary>
        /// Static fields keep these callbacks reachable for the life of the process, independent of
        /// any instance.
        /// </summary>
        private static PushZip pushZipDelegate = pushZip;
        private static PopZip popZipDelegate = popZip;

        [PreserveAttribute]
        public MenuManager()
        {
            // ConstructNative must run first because every Set* call below reads Self, which
            // throws while the handle is zero. The file callback is not registered here;
            // BeginLoading installs it only for the duration of a load.
            ConstructNative();
            SetOnGameSwfRenderEventProc(GameSwfBeforeRenderDelegate, GameSwfAfterRenderDelegate);
            SetGetTextureProc(GetTextureDelegate);
            SetOnLoading(OnBeginLoadingDelegate, OnEndLoadingDelegate);
            SetPushZip(pushZipDelegate);
            SetPopZip(popZipDelegate);
            SetScreenConnectionCallbacks(OnScreenConnectedDelegate, OnScreenDisconnectedDelegate);
        }
        void ISystem.OnCreate()
        {
            // Native Initialize runs before the parameters are set. FlashEngine must be
            // initialized before a command list can be created from it.
            Initialize_private();
            SetInitializationParameters_private(GameApplication.Instance.GetSystem<GameDefinitionSystem>().GameDefinitionComponent.GlueConfig);
            FlashEngine.Instance.EnsureInitialized();
            cleanUpCommandList = FlashEngine.CreateCommandList("cleanUpCommandList");
        }
        void ISystem.OnUpdate(double dt)
        {
            // Garbage Collect native wrapper that are no longer used by the script
            GameApplication.Instance.RenderContext.Run(() =>
            {
                // Send runs the collection on the render context and waits for it to finish, so
                // collection completes before timers are advanced below.
                FlashEngine.Instance.GarbageNativeObjects();
            }, SynchronizationContextRunOption.Send);
            // Timers advance only in Loading, PlayingNormal and PlayingStep; in any other play
            // mode they stay frozen. For example, dt of 0.016 becomes Time.FromSeconds(0.016f).
            if (GameApplication.Instance.GetPlayMode() == PlayMode.Loading || GameApplication.Instance.GetPlayMode() == PlayMode.PlayingNormal
                || GameApplication.Instance.GetPlayMode() == PlayMode.PlayingStep)
            {
                FlashEngine.Instance.UpdateActiveTimers(Time.FromSeconds((float)dt));
            }
        }
        void ISystem.OnDestroy() {
            // Teardown runs in reverse order of OnCreate: the command list is destroyed while
            // FlashEngine is still alive, then FlashEngine is disposed.
            FlashEngine.DestroyCommandList(cleanUpCommandList);
            cleanUpCommandList = IntPtr.Zero;

            FlashEngine.Instance.Dispose();
        }

        /// <summary>
        /// Static callbacks have no instance, so they reach the system through this lookup, which
        /// runs again on every call.
        /// </summary>
        private static MenuManager Instance
        {
            get { return GameApplication.Instance.GetSystem<MenuManager>(); }
        }

        /// <summary>
        /// Static, so it is shared by all instances. It counts zips pushed by GetFile that
        /// EndLoading has not yet popped.
        /// </summary>
        static int pushedZipCount = 0;
        /// <summary>
        /// Static delegate fields keep these callbacks reachable after their function pointers are
        /// handed to native code.
        /// </summary>
        protected static OnGetFile OnGetFileDelegate = _GetFile;
        protected static OnLoading OnBeginLoadingDelegate = _BeginLoading;
        protected static OnLoading OnEndLoadingDelegate = _EndLoading;
        protected static OnScreenConnectedFunction OnScreenConnectedDelegate = _OnScreenConnected;
        protected static OnScreenDisconnectedFunction OnScreenDisconnectedDelegate = _OnScreenDisconnected;

        /// <summary>
        /// Called from native code; forwards to AssetStream and hands its bool result back to
        /// native code.
        /// </summary>
        [MonoTouch.MonoPInvokeCallback(typeof(PushZip))]
        static private bool pushZip(string relativePath, bool needsBuildOnWin)
        {
            return AssetStream.PushZip(relativePath, needsBuildOnWin);
        }

        /// <summary>
        /// Called from native code; pops through GlfStream, the same call EndLoading uses to unwind
        /// GetFile's pushes.
        /// </summary>
        [MonoTouch.MonoPInvokeCallback(typeof(PopZip))]
        static private void popZip()
        {
            GlfStream.PopZip();
        }

        /// <summary>
        /// Static entry point for native code that forwards the before-render notification to the
        /// registered instance.
        /// </summary>
        [MonoTouch.MonoPInvokeCallback(typeof(OnGameSwfRenderProc))]
        static private void _OnGameSwfBeforeRender()
        {
            Instance.OnGameSwfBeforeRender();
        }

        /// <summary>
        /// Optional hooks invoked around native rendering; a null field means nothing runs.
        /// </summary>
        public OnGameSwfRenderProc BeforeRender;
        public OnGameSwfRenderProc AfterRender;
        void OnGameSwfBeforeRender()
        {
            if (BeforeRender != null)
                BeforeRender();
        }
        [MonoTouch.MonoPInvokeCallback(typeof(OnGameSwfRenderProc))]
        static private void _OnGameSwfAfterRender()
        {
            Instance.OnGameSwfAfterRender();
        }
        void OnGameSwfAfterRender()
        {
            if (AfterRender != null)
                AfterRender();
        }

        [MonoTouch.MonoPInvokeCallback(typeof(GetTextureProc))]
        static private IntPtr _GetTexture(string exportName)
        {
            return Instance.GetTexture(exportName);
        }

        /// <summary>
        /// Returns a null pointer for every export name.
        /// </summary>
        private IntPtr GetTexture(string exportName)
        {
            return IntPtr.Zero;
        }

        [MonoTouch.MonoPInvokeCallback(typeof(OnGetFile))]
        static private IntPtr _GetFile(string path)
        {
            return Instance.GetFile(path);
        }

        /// <summary>
        /// Matches a lowercase ".swf" suffix with an ordinal, case-sensitive comparison, so ".SWF"
        /// takes the other branch. For "ui/main.swf", it pushes zip "ui/main.swf" with
        /// needsBuildOnWin true, raises the count to 1, and returns "main.swf" as a native string.
        /// Any other path yields CreateNativeString(null).
        /// </summary>
        private IntPtr GetFile(string path)
        {
            if (path.EndsWith(".swf", StringComparison.Ordinal))
            {
                AssetStream.PushZip(path, true);
                ++pushedZipCount;
                path = Path.GetFileName(path);
                return MoreMarshal.CreateNativeString(path);
            }
            return MoreMarshal.CreateNativeString(null);
        }

        [MonoTouch.MonoPInvokeCallback(typeof(OnLoading))]
        static internal void _BeginLoading()
        {
            Instance.BeginLoading();
        }

        /// <summary>
        /// Registers GetFile with native code so file requests made during loading come back here.
        /// </summary>
        internal void BeginLoading()
        {
            SetOnGetFile_private(OnGetFileDelegate);
        }

        [MonoTouch.MonoPInvokeCallback(typeof(OnLoading))]
        static internal void _EndLoading()
        {
            Instance.EndLoading();
        }

        /// <summary>
        /// The callback is unregistered first so no further pushes happen; then GlfStream is popped
        /// once per counted push. For example, two .swf requests give a count of 2, so PopZip runs
        /// twice and the count returns to 0.
        /// </summary>
        internal void EndLoading()
        {
            SetOnGetFile_private(null);
            while (pushedZipCount > 0)
            {
                GlfStream.PopZip();
                --pushedZipCount;
            }
        }

        [MonoTouch.MonoPInvokeCallback(typeof(OnScreenConnectedFunction))]
        static internal void _OnScreenConnected()
        {
            Instance.OnScreenConnected();
        }
        /// <summary>
        /// Raises ScreenConnected if any handler is attached; with none attached, nothing happens.
        /// </summary>
        internal void OnScreenConnected()
        {
            if (ScreenConnected != null)
                ScreenConnected();
        }
        /// <summary>
        /// Raised when native code reports a screen connection.
        /// </summary>
        public event Action ScreenConnected;

        [MonoTouch.MonoPInvokeCallback(typeof(OnScreenDisconnectedFunction))]
        static internal void _OnScreenDisconnected()
        {
            Instance.OnScreenDisconnected();
        }
        /// <summary>
        /// Raises ScreenDisconnected if any handler is attached; with none attached, nothing
        /// happens.
        /// </summary>
        internal void OnScreenDisconnected()
        {
            if (ScreenDisconnected != null)
                ScreenDisconnected();
        }
        public event Action ScreenDisconnected;
        /// <summary>
        /// Internal entry point that forwards the language string to native code.
        /// </summary>
        internal void SetLanguage(string language)
        {
            SetLanguage_private(language);
        }

        #region Native destructor support for non manual object types
        /// <summary>
        /// Throws ObjectDisposedException while the handle is zero, so every native wrapper below
        /// fails this way after CloseHandle.
        /// </summary>
        [Templates.TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get
            {
                if (self == IntPtr.Zero)
                {
                    throw new ObjectDisposedException(string.Format("Object {0} is disposed.", GetType().Name));
                }
                return self;
            }
        }

        /// <summary>
        /// Raised only from the explicit dispose path, before the handle is released, so handlers
        /// can still reach the native object.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// Stores the handle. If autoDestroy is false, the finalizer is suppressed and CloseHandle
        /// will never destruct this handle.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
            if (!autoDestroy)
                GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The handle is zeroed after Destruct, so a repeated call does nothing; with autoDestroy
        /// false, the handle is kept.
        /// </summary>
        void CloseHandle()
        {
            if (self != IntPtr.Zero && autoDestroy)
            {
                MenuManager_Destruct(self);
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The finalizer is suppressed after disposing, so the not-disposed warning does not print
        /// for this object.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Public entry that forwards to the explicit implementation, so both paths share the
        /// finalizer suppression.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Guarded by disposed, so it is idempotent. Disposing handlers run only when disposing is
        /// true, and CloseHandle runs either way.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    var tmp = Disposing;
                    if (tmp != null)
                        tmp();
                }
                CloseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Only prints a warning. It runs only when neither Dispose nor InitSelf with autoDestroy
        /// false suppressed finalization.
        /// </summary>
        ~MenuManager()
        {
            Console.WriteLine("WARNING: Object of type MenuManager was not disposed");
        }
        #endregion

        /// <summary>
        /// Virtual and called from the constructor before any callbacks are registered; it creates
        /// the native object with autoDestroy true.
        /// </summary>
        protected virtual void ConstructNative()
        {
            InitSelf(MenuManager_Construct(), true);
        }
        protected void Initialize_private()
        {
            // This and the following wrappers pass Self to the matching native entry point and
            // return its result unchanged.
            MenuManager_Initialize_private(((INativeReference)this).Self);
        }
        public void ClearFonts()
        {
            MenuManager_ClearFonts(((INativeReference)this).Self);
        }
        public void SetOnGameSwfRenderEventProc(OnGameSwfRenderProc onGameSwfBeforeRenderProc, OnGameSwfRenderProc onGameSwfAfterRenderProc)
        {
            MenuManager_SetOnGameSwfRenderEventProc(((INativeReference)this).Self, onGameSwfBeforeRenderProc, onGameSwfAfterRenderProc);
        }
        /// <summary>
        /// Passing null clears the native file callback; EndLoading does this.
        /// </summary>
        protected void SetOnGetFile_private(OnGetFile onGetFile)
        {
            MenuManager_SetOnGetFile_private(((INativeReference)this).Self, onGetFile);
        }
        public void SetOnLoading(OnLoading onBeginLoading, OnLoading onEndLoading)
        {
            MenuManager_SetOnLoading(((INativeReference)this).Self, onBeginLoading, onEndLoading);
        }
        public void SetGetTextureProc(GetTextureProc getTextureProc)
        {
            MenuManager_SetGetTextureProc(((INativeReference)this).Self, getTextureProc);
        }
        public void SetPushZip(PushZip pushZipProc)
        {
            MenuManager_SetPushZip(((INativeReference)this).Self, pushZipProc);
        }
        public void SetPopZip(PopZip popZipProc)
        {
            MenuManager_SetPopZip(((INativeReference)this).Self, popZipProc);
        }
        public void SetScreenConnectionCallbacks(OnScreenConnectedFunction connected,
           OnScreenDisconnectedFunction disconnected)
        {
            MenuManager_SetScreenConnectionCallbacks(((INativeReference)this).Self, connected, disconnected);
        }

        public void ExitApp()
        {
            MenuManager_ExitApp(((INativeReference)this).Self);
        }
        public void ShowCannotGoBack()
        {
            MenuManager_ShowCannotGoBack(((INativeReference)this).Self);
        }
        public void RestartAppAndroid()
        {
            MenuManager_RestartAppAndroid(((INativeReference)this).Self);
        }
        public void MinimizeAppAndroid()
        {
            MenuManager_MinimizeAppAndroid(((INativeReference)this).Self);
        }
        /// <summary>
        /// These properties read and write native state on every access, with no managed cache.
        /// </summary>
        public bool UseLowResMenu
        {
            get
            {
                return MenuManager_GetUseLowResMenu(((INativeReference)this).Self);
            }
            set
            {
                MenuManager_SetUseLowResMenu(((INativeReference)this).Self, value);
            }
        }
        public int GlyphTextureSize
        {
            get
            {
                return MenuManager_GetGlyphTextureSize(((INativeReference)this).Self);
            }
            set
            {
                MenuManager_SetGlyphTextureSize(((INativeReference)this).Self, value);
            }
        }
        public float FontScale
        {
            get
            {
                return MenuManager_GetFontScale(((INativeReference)this).Self);
            }
            set
            {
                MenuManager_SetFontScale(((INativeReference)this).Self, value);
            }
        }
        public bool InvertAlignmentRTL
        {
            get
            {
                return MenuManager_GetInvertAlignmentRTL(((INativeReference)this).Self);
            }
            set
            {
                MenuManager_SetInvertAlignmentRTL(((INativeReference)this).Self, value);
            }
        }

        protected void SetLanguage_private(string language)
        {
            MenuManager_SetLanguage_private(((INativeReference)this).Self, language);
        }
        protected bool SetInitializationParameters_private(string initializationParametersStr)
        {
            return MenuManager_SetInitializationParameters_private(((INativeReference)this).Self, initializationParametersStr);
        }
        /// <summary>
        /// Returns the native bool result unchanged.
        /// </summary>
        public bool showPlusOneButton(int size, int annotation, int left, int top)
        {
            return MenuManager_showPlusOneButton(((INativeReference)this).Self, size, annotation, left, top);
        }
        public void hidePlusOneButton()
        {
            MenuManager_hidePlusOneButton(((INativeReference)this).Self);
        }
        /// <summary>
        /// The status integer comes straight from native code, with no mapping.
        /// </summary>
        public int getPlusOneButtonStatus()
        {
            return MenuManager_getPlusOneButtonStatus(((INativeReference)this).Self);
        }
    }
}
