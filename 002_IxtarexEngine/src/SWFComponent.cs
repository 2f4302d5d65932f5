#if !UNITY_NACL
namespace Ixtarex.Engine
{
    using Ixtarex.Engine.UI.Display;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using Ixtarex.Templates;
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    [KeepInHeadlessMode(false), Component("UI/SWF Component", false)]
    public class SWFComponent : UIRootComponent, ILoadingScreenProvider
    {
        static public int GlyphTextureSize { get; set; } = 2048;

        static public int BitmapTextureSize { get; set; } = 2048;

        static public float GlobalFontScale { get; set; } = 1.0f;

        /// <summary>
        /// Gets the parent MenuManager, if any, otherwise null.
        /// </summary>
        private MenuManager MenuManager => World.GetApplicationSystem<MenuManager>();

        /// <summary>
        /// Gets the touch manager.
        /// </summary>
        /// <value>The touch manager.</value>
        public TouchManager Input => touchManager;

        /// <summary>
        /// Gets or sets the current stage for this menu.
        /// </summary>
        protected Stage stage;

        public uint InputPriority { get; set; } = 50;

        /// <summary>
        /// The swf stage can be rescaled at runtime, while still containing the exact same aribtrary content.
        /// This is useful in two cases which in practice are the same thing :
        ///    1 Arbitrary and unknown device resolution where vector
        ///      contents taken from art has to be legible and in proportion with the original design.
        ///    2 Multi language games wich can fit way larger string that with the base language/
        ///      In this case we can allow the swf to run in a locally lower resolution, and thus stretch the contents.
        /// </summary>
        private Vector2 referenceResolution = new Vector2(800.0f, 600.0f);
        
        /// <summary>
        /// The scale mode determines how the SWF will be scaled when <see cref="ReferenceResolution"/> is set.
        /// </summary>
        private ScaleModes scaleMode = ScaleModes.ShowAll;

        public enum ScaleModes
        {
            /// <summary>
            /// The scale will be set to 1.0, and <see cref="ReferenceResolution"/> is ignored.
            /// </summary>
            NoScale,
            /// <summary>
            /// Scale so that the whole SWF is contained within the render target.
            /// </summary>
            ShowAll,
            /// <summary>
            /// Scale so that the SWF completely covers the render target.
            /// </summary>
            NoBorder,
        }
        
        /// <summary>
        /// List to ease the rendering, allows to render the swf in a separate thread
        /// while the application can freely update.
        /// </summary>
        protected List<DisplayCallback> displayCallbackList = new List<DisplayCallback>();

        /// <summary>
        /// Input
        /// </summary>
        private InputManager.InputHook inputHook;
        private TouchManager touchManager;

        public IRaycaster Raycaster { get; set; } = new DefaultRaycaster();

        /// <summary>
        /// Display context to be used during rendering
        /// </summary>
        IntPtr displayContext = IntPtr.Zero;

        /// <summary>
        /// Profiler definitions
        /// </summary>
        Profiler.EventType SWFEventType = Profiler.GetEventType("C#/SWF");

        /// <summary>
        /// Rendering command list of this specific Menu
        /// </summary>
        IntPtr swfCommandList = IntPtr.Zero;

        /// <summary>
        /// Allow multi touch. Disable to ignore multitouch.
        /// </summary>
        public bool MultiTouch { get; set; } = true;

        /// <summary>
        /// Multi threaded render.
        /// </summary>        
        [Obsolete]
        public bool MultiThreadedRender { get; set; } = true;

        /// <summary>
        /// Additional offset applied to the SWF. Unaffected with scale.
        /// </summary>
        private Vector3 viewOffset = new Vector3(0, 0, 0);

        /// <summary>
        /// Constructor
        /// </summary>
        public SWFComponent()
            : base()
        {
            touchManager = new TouchManager(this);
            UpdateOnPause = true;

            World.AppFocusGained += AppFocusGainedHandler;

            displayContext = FlashEngine.Instance.CreateDisplayContext();
        }

        /// <summary>
        /// Awake callback
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            if (!ManualInput)
            {
                inputHook = new InputManager.InputHook(touchManager.ProcessInput, InputPriority, World);
            }

            if (World.GetLocalization() != null)
            {
                World.GetLocalization().LanguageChanged += Localization_LanguageChanged;
                World.GetLocalization().PostLanguageChanged += Localization_PostLanguageChanged;
            }
        }

        /// <summary>
        /// Stop callback
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();

            if (inputHook != null)
            {
                inputHook.Dispose();
                inputHook = null;
            }

            // stop subscribing to localization changes
            if (World.GetLocalization() != null)
            {
                World.GetLocalization().LanguageChanged -= Localization_LanguageChanged;
                World.GetLocalization().PostLanguageChanged -= Localization_PostLanguageChanged;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            swfCommandList = FlashEngine.CreateCommandList($"{Path}");
        }

        /// <summary>
        /// When the Component is removed from the queue list
        /// </summary>
        protected override void OnDestroy()
        {
            // destroy on render thread to ensure command list buffers are final and no OpenGL acces is on-going
            GameApplication.Instance.RenderContext.Run(() => {
                FlashEngine.Instance.ReleaseDisplayContext(displayContext);
            }, SynchronizationContextRunOption.Send);

            base.OnDestroy();

            World.AppFocusGained -= AppFocusGainedHandler;

            // destroy on render thread to ensure command list buffers are final and no OpenGL acces is on-going
            GameApplication.Instance.RenderContext.Run(() => {
                FlashEngine.DestroyCommandList(swfCommandList);
                swfCommandList = IntPtr.Zero;
            }, SynchronizationContextRunOption.Send);
        }

        public float CameraDistance { get { return SWFFile.GetCameraDistance(); } }


        public Stage Stage { get { return stage; } }

        /// <summary>
        /// Tells the system to force the rendering even if the object is not in the view that has object in it's culling mask
        /// </summary>
        [Browsable(false), TemplateIgnore(true)]
        public bool VisibleInAllViews { get; set; }

        /// <summary>
        /// If true the input will be processing by calling methods directly, instead of through the InputEvent system.
        /// This allows to take full control of when the input is processed. 
        /// </summary>
        public bool ManualInput { get; set; }

        /// <summary>
        /// Font scale allows resizing label fonts to compensate for a 'zoomed in' effect in
        /// renders by larger resolutions devices. At a scale of 1.0f (default) the font will
        /// take up the same amount of pixels regardless of resolution.
        /// </summary>
        public float FontScale
        {
            get => GlobalFontScale;
            set => FlashEngine.Instance.SetFontScale(value);
        }

        /// <summary>
        /// Sets max global font scale allowed.
        /// Any uses of font scale above this value will be clamped to this value
        /// </summary>
        public float FontMaxScale
        {
            get => FlashEngine.Instance.GetFontMaxScale();
            set => FlashEngine.Instance.SetFontMaxScale(value);
        }

        /// <summary>
        /// Sets glyph texture cache size.
        /// Higher values will reduce the frequency of texture caching
        /// May be useful if using high values of font scale.
        /// </summary>
        public Vector2 GlyphTextureCacheSize
        {
            get => FlashEngine.Instance.GetGlyphTextureCacheSize();
            set => FlashEngine.Instance.SetGlyphTextureCacheSize(value);
        }

        /// <summary>
        /// Sets bitmap texture cache size.
        /// Higher values will reduce the frequency of texture caching
        /// Should be increased in flash UIs using lots of bitmap images
        /// </summary>
        public Vector2 BitmapTextureCacheSize
        {
            get => FlashEngine.Instance.GetBitmapTextureCacheSize();
            set => FlashEngine.Instance.SetBitmapTextureCacheSize(value);
        }

        /// <summary>
        /// The swf stage can be rescaled at runtime, while still containing the exact same aribtrary content.
        /// This is useful in two cases which in practice are the same thing :
        ///    1) Arbitrary and unknown device resolution where vector contents taken from art has to be legible and in proportion with the original design.
        ///    2) Multi language games wich can fit way larger string that with the base language. In this case we can allow the swf to run in a locally
        ///       lower resolution, and thus stretch the contents.
        /// </summary>
        public Vector2 ReferenceResolution
        {
            get
            {
                return referenceResolution;
            }

            set
            {
                referenceResolution = value;
                UpdateScale();
            }
        }

        /// <summary>
        /// The scale mode determines how the SWF will be scaled when <see cref="ReferenceResolution"/> is set.
        /// </summary>
        public ScaleModes ScaleMode
        {
            get => scaleMode;

            set
            {
                scaleMode = value;
                UpdateScale();
            }
        }
        
        /// <summary>
        /// Additional offset applied to the SWF. Unaffected with scale.
        /// </summary>
        [TemplateIgnore(true)]
        public Vector3 ViewOffset
        {
            get => viewOffset;

            set
            {
                viewOffset = value;
                UpdateScale();
            }
        }

        /// <summary>
        /// Internal override
        /// </summary>
        protected internal override void CreateRoot()
        {
            stage = new Stage(this);
            stage.StageResized += Stage_StageResized;

            stage.Resize(RenderTarget.ScreenRenderTarget.Width, RenderTarget.ScreenRenderTarget.Height);

            Raycaster.SetStage(stage);

            base.CreateRoot();
        }

        private void Stage_StageResized(object sender, EventArgs e)
        {
            UpdateScale();
        }

        /// <summary>
        /// Internal override
        /// </summary>
        internal override void DestroyRoot()
        {
            base.DestroyRoot();
            if (stage != null)
            {
                Raycaster.SetStage(null);

                stage.StageResized -= Stage_StageResized;
                stage.Dispose();
                stage = null;
            }
        }

        /// <summary>
        /// Advances the stage and processes queued touch updates.
        /// </summary>
        protected override void Advance()
        {
            base.Advance();

            bool update = (World.IsRunning || UpdateOnLoad) && World.PlayMode != PlayMode.PlayingPaused;
            Time deltaTime = World.DeltaTime;
            TimeSpan ts = TimeSpan.FromMilliseconds(deltaTime.Milliseconds);
            if (stage != null)
            {
                if (update)
                {
                    stage.DoAdvance(ref ts);
                }
            }

            // Even if the application is paused, we need to process queued touch input updates to avoid broken
            // states.
            touchManager.ProcessUpdates();
        }

        protected virtual List<DisplayCallback> GetRenderList() { return displayCallbackList; }

        /// <summary>
        /// Sets up the shared display list for the scene's SWF file. This is queued for rendering
        /// in the OnRender method.
        /// </summary>
        /// <param name="renderInfo">The current render context.</param>
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            if (VisibleInAllViews || renderInfo.MenuVisible)
            {
                if (stage != null)
                {
                    stage.Resize(renderInfo.Width, renderInfo.Height);

                    displayCallbackList.Clear();
                    if (stage != null)
                    {
                        DisplayParams displayParams = new DisplayParams(Matrix.Identity, ColorTransform.Identity, UI.Flash.Display.BlendMode.Normal, false, displayCallbackList, UI.Flash.Display.DisplayMode.Normal);
                        stage.Display(displayParams);
                    }

                    Action renderAction = () =>
                    {
                        FlashEngine.Instance.ProcessDirtyBitmapData();

                        SWFFile.BeginRender(AxisBox2.FromPoints(Vector2.Zero, new Vector2(
                            renderInfo.Width,
                            renderInfo.Height)));

                        SWFFile.PreRender(stage);

                        var renderList = GetRenderList();
                        for (var i = 0; i < renderList.Count; i++)
                        {
                            DisplayCallback displayCallback = renderList[i];
                            displayCallback.displayParams.displayCallbackList = null; // Do not re-add this list if the external DisplayObjects have children.
                            displayCallback.displayObject.DisplayRender(FlashEngine.GetMainRenderHandler(), displayCallback.displayParams);
                        }

                        SWFFile.EndRender();
                    };
                    
                    if (GameApplication.RenderThreadEnabled)
                    {
                        FlashEngine.RecycleCommandList(swfCommandList);

                        // fill command list
                        FlashEngine.SetCommandList(swfCommandList);
                        renderAction();

                        FlashEngine.SetCommandList(IntPtr.Zero);

                        // send command list to the rendering thread and play it
                        GameApplication.Instance.RenderContext.Run(() => {
                            FlashEngine.Instance.SetDisplayContext(displayContext);
                            FlashEngine.ExecuteCommandList(swfCommandList);
                            FlashEngine.Instance.SetDisplayContext(IntPtr.Zero);
                        }, SynchronizationContextRunOption.Send);
                    } else
                    {
                        GameApplication.Instance.RenderContext.Run(() => {
                            FlashEngine.Instance.SetDisplayContext(displayContext);
                            renderAction();
                            FlashEngine.Instance.SetDisplayContext(IntPtr.Zero);
                        }, SynchronizationContextRunOption.Send);
                    }
                }
            }
        }

        /// <summary>
        /// Renders target display lists.
        /// </summary>
        /// <remarks>
        /// Target display lists contains SWF instances overriding their target render targets.
        /// In this situation these SWF instances will be render under their own local render target.
        /// </remarks>
        /// <param name="renderInfo">The current render context.</param>
        public override void OnRender(RenderInfo renderInfo)
        {
            FlashEngine.Instance.ExecuteTargetDisplayLists(displayContext);
        }

        /// <summary>
        /// Renders queued display lists.
        /// </summary>
        /// <remarks>
        /// Queued display lists contains SWF instances render in their respective views but with a different culling mask and flags.
        /// In this situation these SWF instances will be queued to be render by the first eligible SWF instance.
        /// </remarks>
        /// <param name="renderInfo">The current render context.</param>
        internal override void OnEndRenderLayer(RenderInfo renderInfo)
        {
            FlashEngine.Instance.ExecuteDisplayLists(displayContext);
        }

        private void AppFocusGainedHandler()
        {
            touchManager.Reset();
        }

        private void UpdateScale()
        {
            if (referenceResolution.X > 0 && referenceResolution.Y > 0 && stage != null)
            {
                float xscale = stage.GlobalViewport.Width / referenceResolution.X;
                float yscale = stage.GlobalViewport.Height / referenceResolution.Y;
                float scale = 1.0f;

                Vector3 translation = Vector3.Zero;

                switch (scaleMode)
                {
                    case ScaleModes.NoScale:
                        stage.Scale = new Vector3(1.0f, 1.0f, 1.0f);
                        break;

                    case ScaleModes.ShowAll:
                        scale = System.Math.Min(xscale, yscale);
                        translation = new Vector3(
                            stage.GlobalViewport.Width / 2.0f - referenceResolution.X * scale / 2.0f,
                            stage.GlobalViewport.Height / 2.0f - referenceResolution.Y * scale / 2.0f, 0);
                        break;

                    case ScaleModes.NoBorder:
                        scale = System.Math.Max(xscale, yscale);
                        translation = new Vector3(
                            stage.GlobalViewport.Width / 2.0f - referenceResolution.X * scale / 2.0f,
                            stage.GlobalViewport.Height / 2.0f - referenceResolution.Y * scale / 2.0f, 0);
                        break;
                }

                stage.Scale = new Vector3(scale, scale, 1.0f);
                stage.Translation = translation + viewOffset;
            }
        }

        private void Localization_LanguageChanged(Culture? from, Culture to)
        {
            // The MenuManager needs to reload fonts that the language does not support in the previous language.
            MenuManager.ClearFonts();
        }

        private void Localization_PostLanguageChanged(Culture? from, Culture to)
        {
            foreach (Textfield textField in this.Stage.EnumerateAllChildren<Textfield>())
            {
                textField.FormatText();
            }
        }
        
        protected override SWFComponent FindSWFComponent() => this;

        public class TouchManager
        {
            public static int TAP_DELAY = 500;
            public static int HOLD_DELAY = 750;
            public static int TAP_MAX_DISTANCE = 20;
            public static int HOLD_MAX_DISTANCE = 20;

            public static int TAP_MAX_DISTANCE_SQ = TAP_MAX_DISTANCE * TAP_MAX_DISTANCE;
            public static int HOLD_MAX_DISTANCE_SQ = HOLD_MAX_DISTANCE * HOLD_MAX_DISTANCE;

            ///<summary>
            /// The object currently in Focus.
            ///</summary>
            public InteractiveObject Focus { 
                get {
                    InteractiveObject target = null;
                    focus.TryGetTarget(out target);
                    return target;
                } 
                private set {
                    focus.SetTarget(value);
                } 
            }

            ///<summary>
            /// The event called when the Focus changes.
            ///</summary>
            public event EventHandler FocusChanged;

            /// <summary>
            /// The touch controller properties - created and removed by the touch manager
            /// </summary>
            private class Controller
            {
                public bool consumeInput;
                public bool primary;
                public ulong touchId;

                public DateTime lastEventTime;
                public DateTime lastMoveEventTime;

                public Vector2 beginScreenPos;
                public Vector2 beginStagePos;
                public Vector2 beginLocalPos;

                public float maxDistanceSq;
                public InteractiveObject topMost;
            }

            private ulong primaryTouchId;

            private bool hasPrimaryTouch;

            /// <summary>
            /// The touch controllers (keeps track of any touch states)
            /// </summary>
            private Dictionary<ulong, Controller> activeControllers = new Dictionary<ulong, Controller>();

            /// <summary>
            /// The object currently in Focus.
            /// </summary>
            private WeakReference<InteractiveObject> focus = new WeakReference<InteractiveObject>(null);

            /// <summary>
            /// The component this touch manager manages.
            /// </summary>
            private SWFComponent component;

            public TouchManager(SWFComponent parent)
            {
                component = parent;
            }

            public bool ProcessInput(InputEvent inputEvent)
            {
                if (inputEvent.type == InputManager.InputEventType.Touchpad_Began ||
                    inputEvent.type == InputManager.InputEventType.Touchpad_Moved ||
                    inputEvent.type == InputManager.InputEventType.Touchpad_Ended)
                {
                    var touchEvent = (TouchPadEvent)inputEvent;

                    return ProcessInput(touchEvent);
                }

                return false;
            }

            private void DispatchInput(TouchPadEvent touchEvent, Controller activeController, InteractiveObject topMost, InteractiveObject oldTopMost)
            {
                ProcessTouch(topMost, activeController, touchEvent);

                if (touchEvent.type == InputManager.InputEventType.Touchpad_Moved && topMost != oldTopMost)
                {
                    if (oldTopMost != null)
                    {
                        Matrix mat = oldTopMost.GetAbsoluteMatrix();
                        Vector2 globalPosition = mat * new Vector2(oldTopMost.X, oldTopMost.Y);
                        Vector2 localPosition = mat.Inverse() * globalPosition;
                        Vector2 stagePosition = component.Stage.GlobalToLocal(globalPosition);

                        TouchEventArgs evt = new TouchEventArgs(TouchEventArgs.TouchType.OUT, true, true, (int)touchEvent.touchId, activeController.primary, localPosition, stagePosition);
                        oldTopMost.DispatchTouchOut(evt);
                    }

                    if (topMost != null)
                    {
                        Vector2 globalPosition = new Vector2(touchEvent.pointX, touchEvent.pointY);
                        Matrix mat = topMost.GetAbsoluteMatrix();
                        Vector2 localPosition = mat.Inverse() * globalPosition;
                        Vector2 stagePosition = component.Stage.GlobalToLocal(globalPosition);

                        TouchEventArgs evt = new TouchEventArgs(TouchEventArgs.TouchType.OVER, true, true, (int)touchEvent.touchId, activeController.primary, localPosition, stagePosition);
                        topMost.DispatchTouchOver(evt);
                    }
                }

                if (touchEvent.type == InputManager.InputEventType.Touchpad_Ended)
                {
                    activeControllers.Remove(touchEvent.touchId);
                    if (hasPrimaryTouch && touchEvent.touchId == primaryTouchId)
                    {
                        hasPrimaryTouch = false;
                    }
                }
            }

            public bool ProcessInput(TouchPadEvent touchEvent)
            {
                InteractiveObject topMost = null;

                if (component.Stage == null)
                    return false;

                if (component.MultiTouch == false && hasPrimaryTouch && touchEvent.touchId != primaryTouchId)
                    return false;

                // Create our ray to use to test for selections
                Line3 ray;
                ray.Start = new Vector3(component.Stage.GlobalViewport.Width / 2.0f, component.Stage.GlobalViewport.Height / 2.0f, -component.CameraDistance);
                ray.End = new Vector3(touchEvent.pointX, touchEvent.pointY, 0);

                // Get the object hit by the touch
                DisplayObject hit = component.Raycaster.Raycast(component.Stage, ray, SelectionFlags.None);
                topMost = hit as InteractiveObject;

                // Need to find its' mouse enabled parent if it hit a dumb object
                if (topMost == null && hit != null && hit.Parent != null)
                    topMost = hit.Parent as InteractiveObject;

                Controller activeController;
                activeControllers.TryGetValue(touchEvent.touchId, out activeController);

                InteractiveObject oldTopMost = null;
                if (activeController != null)
                    oldTopMost = activeController.topMost;

                // Create a new controller, but if touch ended in the meantime, we don't create it
                if (activeController == null && touchEvent.type == InputManager.InputEventType.Touchpad_Began)
                {
                    activeController = new Controller();
                    activeController.consumeInput = topMost != null && topMost.CanHandleTouchEvents();
                    activeController.primary = activeControllers.Count == 0;
                    activeController.touchId = touchEvent.touchId;

                    activeControllers.Add(touchEvent.touchId, activeController);

                    if (activeController.primary && !hasPrimaryTouch)
                    {
                        hasPrimaryTouch = true;
                        primaryTouchId = touchEvent.touchId;
                    }
                }

                // Default to the stage if no hit
                if (topMost == null)
                    topMost = component.Stage;

                if (activeController == null)
                    return false;

                DispatchInput(touchEvent, activeController, topMost, oldTopMost);

                return activeController.consumeInput;
            }

            public void ProcessUpdates()
            {
                foreach (var controller in activeControllers.Values)
                {
                    TimeSpan sinceLastUpdate = DateTime.Now.Subtract(controller.lastMoveEventTime);
                    if (sinceLastUpdate.TotalMilliseconds >= HOLD_DELAY && controller.topMost != null && controller.maxDistanceSq <= HOLD_MAX_DISTANCE_SQ)
                    {
                        TouchEventArgs evt = new TouchEventArgs(TouchEventArgs.TouchType.HOLD, true, true, (int)controller.touchId, controller.primary, controller.beginLocalPos, controller.beginStagePos);
                        controller.topMost.DispatchTouchHold(evt);

                        // Avoid spamming hold events.
                        controller.maxDistanceSq = 100 * HOLD_MAX_DISTANCE_SQ;
                    }
                }
            }

            public void Reset()
            {
                activeControllers.Clear();
                primaryTouchId = 0;
                hasPrimaryTouch = false;

                SetFocus(null);
            }

            private void ProcessTouch(InteractiveObject topMost, Controller controller, TouchPadEvent touchEvent)
            {
                Vector2 globalPosition = new Vector2(touchEvent.pointX, touchEvent.pointY);
                Vector2 stagePosition = component.Stage.GlobalToLocal(globalPosition);

                Matrix mat = topMost.GetAbsoluteMatrix();
                Vector2 localPosition = mat.Inverse() * globalPosition;

                if (touchEvent.type == InputManager.InputEventType.Touchpad_Began)
                {
                    TouchEventArgs evt = new TouchEventArgs(TouchEventArgs.TouchType.BEGIN, true, true, 
                            (int)touchEvent.touchId, controller.primary, localPosition, stagePosition);
                    topMost.DispatchBeginTouch(evt);

                    controller.beginScreenPos = globalPosition;
                    controller.beginStagePos = stagePosition;
                    controller.beginLocalPos = localPosition;
                }
                else if (touchEvent.type == InputManager.InputEventType.Touchpad_Moved)
                {
                    TouchEventArgs evt = new TouchEventArgs(TouchEventArgs.TouchType.MOVE, true, true, 
                            (int)touchEvent.touchId, controller.primary, localPosition, stagePosition);
                    topMost.DispatchTouchMove(evt);

                    controller.maxDistanceSq = System.Math.Max(globalPosition.DistanceSq(controller.beginScreenPos), controller.maxDistanceSq);
                }
                else if (touchEvent.type == InputManager.InputEventType.Touchpad_Ended)
                {
                    TimeSpan delay = DateTime.Now.Subtract(controller.lastEventTime);

                    TouchEventArgs evt = new TouchEventArgs(TouchEventArgs.TouchType.END, true, true, 
                            (int)touchEvent.touchId, controller.primary, localPosition, stagePosition);
                    topMost.DispatchTouchEnd(evt);

                    if (delay.TotalMilliseconds < TAP_DELAY && controller.maxDistanceSq < TAP_MAX_DISTANCE_SQ)
                    {
                        if (topMost.Stage != null)
                        {
                            TouchEventArgs evt2 = new TouchEventArgs(TouchEventArgs.TouchType.TAP, true, true, 
                                    (int)touchEvent.touchId, controller.primary, localPosition, stagePosition);
                            topMost.DispatchTouchTap(evt2);
                        }
                    }
                }

                // Right now we only support focus for the "primary" controller
                if (controller.primary)
                {
                    SetFocus(topMost);
                }

                if (controller.maxDistanceSq > HOLD_MAX_DISTANCE_SQ || controller.lastMoveEventTime == DateTime.MinValue)
                {
                    controller.lastMoveEventTime = DateTime.Now;
                }

                controller.lastEventTime = DateTime.Now;
                controller.topMost = topMost;
            }

            public void ResetFocus()
            {
                SetFocus(null);
            }

            /// <summary>
            /// Sets the currently Focused InteractiveObject. Raises a FocusOut on the old object if it's
            /// still valid, and a FocusIn on the new one (assuming they're different).
            /// </summary>
            /// <param name="next">The object to attempt to Focus the InteractiveObject.</param>
            private void SetFocus(InteractiveObject next)
            {
                if (next != Focus)
                {
                    if (Focus != null)
                    {
                        Focus.DispatchFocusOut(new FocusEventArgs(true, false));
                    }

                    if (next != null)
                    {
                        next.DispatchFocusIn(new FocusEventArgs(true, false));
                    }

                    Focus = next;

                    // Raise the FocusChanged Event
                    FocusChanged?.Invoke(this, new EventArgs());
                }
            }
        }
    }
}
#endif
