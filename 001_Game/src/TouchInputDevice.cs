using Flash = Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using Ixtarex.Engine;
using Common;

namespace Game
{
    /// <summary>
    /// Implementation of the IInputDevice for touch input.
    /// </summary>
    public class TouchInputDevice : IInputDevice
    {
        /// <summary>
        /// The $SWFComponent that has the stage that all global touch events propagate from.
        /// </summary>
        SWFComponent SWF { get; set; }

        /// <summary>
        /// The number of current touches.
        /// </summary>
        public int TouchCount { get { return CachedInfo.Count; } }

        /// <summary>
        /// An event for when any input event is received from this device.
        /// </summary>
        public event System.EventHandler InputReceived;

        /// <summary>
        /// The $Binding objects that are waiting for touch inputs.
        /// </summary>
        List<Binding> Bindings { get; set; } = new List<Binding>();

        /// <summary>
        /// The information about the current touches.
        /// </summary>
        List<TouchInfo> CachedInfo { get; set; } = new List<TouchInfo>();


        //////////// Touch Move Filtering ////////////
        /// <summary>
        /// The initial touch that starts fresh each touch begin.
        /// </summary>
        Vector2 InitialTouch = new Vector2(0, 0);
        /// <summary>
        /// A tweakable threshold for the touch move to a reasonable position to filter touch move jitter.
        /// </summary>
        Vector2 MoveThreshold = new Vector2(25.0f, 25.0f);
        /// <summary>
        /// Marks whether or not we passed a valid MoveThreshold within the current touch phase.
        /// </summary>
        bool PassedThresholdThisPhase = false;
        //////////// End Touch Move Filtering ////////////


        /// <summary>
        /// Creates a $TouchInputDevice instance.
        /// </summary>
        /// <param name="swf"></param>
        public TouchInputDevice(SWFComponent swf)
        {
            // Init reads SWF, so the field must be assigned before Init runs.
            SWF = swf;
            Init();
        }

        /// <summary>
        /// Gets if this device is connected.
        /// Always returns true for the touch input device.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Note: Does nothing, because this is event driven. There is nothing to poll.
        /// </summary>
        /// <param name="dt"></param>
        public void Dispatch(Time dt)
        {

        }

        /// <summary>
        /// Initializes internal members.
        /// </summary>
        void Init()
        {
            // A device built without a SWF never registers for touches; it stays connected but
            // receives nothing.
            if(SWF == null)
            {
                return;
            }

            //SWF not ready yet.
            if(SWF.Stage == null)
            {
                // The stage does not exist yet, so registration is deferred until RootCreated
                // fires; OnSWFRootCreated then unsubscribes itself so it registers only once.
                SWF.RootCreated += OnSWFRootCreated;
                return;
            }

            RegisterEvents();
        }

        /// <summary>
        /// Registers all global touch events.
        /// </summary>
        void RegisterEvents()
        {
            //Register with the BeginPhase
            SWF.Stage.TouchBegin += OnTouchEvent;
            SWF.Stage.TouchTap += OnTouchEvent;
            SWF.Stage.TouchMove += OnTouchEvent;
            SWF.Stage.TouchHold += OnTouchEvent;
            SWF.Stage.TouchEnd += OnTouchEvent;

            // Capture handlers keep CachedInfo current for every touch, while the plain handlers
            // above forward events to bindings.
            SWF.Stage.CaptureTouchBegin += OnCaptureTouchEvent;
            SWF.Stage.CaptureTouchMove += OnCaptureTouchEvent;
            SWF.Stage.CaptureTouchEnd += OnCaptureTouchEvent;
            SWF.Stage.CaptureTouchTap += OnCaptureTouchEvent;
        }

        /// <summary>
        /// Unregisters all global touch events.
        /// </summary>
        public void UnregisterEvents()
        {
            // Safe to call before the stage exists or after it is gone; removing a handler that
            // was never added has no effect on a C# event.
            if(SWF != null && SWF.Stage != null)
            {
                SWF.Stage.TouchBegin -= OnTouchEvent;
                SWF.Stage.TouchTap -= OnTouchEvent;
                SWF.Stage.TouchMove -= OnTouchEvent;
                SWF.Stage.TouchHold -= OnTouchEvent;
                SWF.Stage.TouchEnd -= OnTouchEvent;

                SWF.Stage.CaptureTouchBegin -= OnCaptureTouchEvent;
                SWF.Stage.CaptureTouchMove -= OnCaptureTouchEvent;
                SWF.Stage.CaptureTouchEnd -= OnCaptureTouchEvent;
                SWF.Stage.CaptureTouchTap -= OnCaptureTouchEvent;
            }
        }


        /// <summary>
        /// Throws ArgumentOutOfRangeException when index is not below TouchCount.
        /// </summary>
        public TouchInfo GetTouchInfoAtIndex(int index)
        {
            return CachedInfo[index];
        }

        /// <summary>
        /// Clears all cached data.
        /// </summary>
        public void ClearAll()
        {
            // Clears only the cached touches; bindings and the move-threshold state are left as
            // they are.
            CachedInfo.Clear();
        }

        /// <summary>
        /// Called by the TouchInputAction$Binding to indicate it is now bound to this 
        /// device.
        /// </summary>
        /// <param name="binding">The binding that bound to this device.</param>
        public void OnBindingBound(Binding binding)
        {
            //Sanity checks.
            if(binding == null)
            {
                LogUtils.Error("Provided Binding is null.");
                return;
            }

            // Duplicates are refused so a binding is dispatched at most once per touch event.
            if(Bindings.IndexOf(binding) >= 0)
            {
                LogUtils.Error("TouchInputDevice already has that Binding registered.");
                return;
            }

            Bindings.Add(binding);
        }

        /// <summary>
        /// Called by the TouchInputAction$Binding to indicate it is now unbound from 
        /// any touch device.
        /// </summary>
        /// <param name="binding">The binding that unbound from this device.</param>
        public void OnBindingUnbound(Binding binding)
        {
            //Sanity checks.
            if(binding == null)
            {
                LogUtils.Error("Provided Binding is null.");
                return;
            }

            // Remove returns false when the binding was never added, which is logged as an error.
            if(!Bindings.Remove(binding))
            {
                LogUtils.Error("Failed to remove Binding.");
            }
        }

        #region Input Event Handling

        /// <summary>
        /// Called when the SWF emits a RootCreated event. This is what happens after the swf's stage gets created.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        void OnSWFRootCreated(object sender, System.EventArgs eventArgs)
        {
            // Unsubscribe first so a later RootCreated cannot register the stage handlers a second
            // time.
            SWF.RootCreated -= OnSWFRootCreated;
            RegisterEvents();
        }

        /// <summary>
        /// Called when any touch event occurs on the capture touch event handler.
        /// This handler captures the touch events of all other touch event handlers. 
        /// Do things here like cache the touch information for consistent additional processing 
        /// at a later time.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="touchEvent">The touch event.</param>
        void OnCaptureTouchEvent(object sender, Flash.TouchEventArgs touchEvent)
        {
            switch(touchEvent.Type)
            {
                case Flash.TouchEventArgs.TouchType.BEGIN:
                {
                    // Each touch id should be unique among live touches; a repeated begin only
                    // asserts and still adds a second entry.
                    LogUtils.Assert(CachedInfo.Find(touchInfo => touchInfo.TouchID == touchEvent.TouchID) == null, string.Format("A touch id already exists: {0}", touchEvent.TouchID));
                    TouchInfo info = new TouchInfo(touchEvent.TouchID, touchEvent.StagePos);
                    CachedInfo.Add(info);
                    // Every new touch resets the jitter origin, so with several fingers the
                    // threshold is measured from the latest touch to begin.
                    InitialTouch = touchEvent.StagePos;
                    break;
                }
                case Flash.TouchEventArgs.TouchType.MOVE:
                {
                    TouchInfo info = CachedInfo.Find(touchInfo => touchInfo.TouchID == touchEvent.TouchID);
                    // A move for an unknown id is recovered by caching it at the current position,
                    // not by ignoring it.
                    if(info == null)
                    {
                        LogUtils.Warning("TouchInfo should already exist for this touch id.");
                        CachedInfo.Add(new TouchInfo(touchEvent.TouchID, touchEvent.StagePos));
                    }
                    else
                    {
                        // An unchanged position is skipped so the cached entry is not written
                        // again.
                        if(info.Position == touchEvent.StagePos)
                        {
                            break;
                        }

                        info.Position = touchEvent.StagePos;
                    }
                    break;
                }
                case Flash.TouchEventArgs.TouchType.END:
                case Flash.TouchEventArgs.TouchType.TAP:
                {
                    /// filtering moves at capture phase:
                    PassedThresholdThisPhase = false;
                    CachedInfo.RemoveAll(touchInfo => touchInfo.TouchID == touchEvent.TouchID);
                    break;
                }
            }
        }



        /// <summary>
        /// Checks what the provided move position to see if it passed the MoveThreshold and assigns
        /// PassedThresholdThisPhase accordingly.
        /// </summary>
        /// <param name="movePos">The position of the move to test.</param>
        /// <returns>True if the move position passed the MoveThreshold.</returns>
        bool MoveThresholdFilter(Vector2 movePos)
        {
            // Once passed, the flag stays true until the touch ends, so later small moves back
            // toward the origin still pass through.
            if(PassedThresholdThisPhase == false)
            {
                //Calculate delta moved for jitter filtering.
                Vector2 deltaMove = movePos - InitialTouch;
                // Either axis alone is enough: with a 25 by 25 threshold, a move of 30 on X and 0
                // on Y passes, and 20 on both axes does not.
                PassedThresholdThisPhase = GameMath.Abs(deltaMove.X) > MoveThreshold.X || GameMath.Abs(deltaMove.Y) > MoveThreshold.Y;
            }

            return PassedThresholdThisPhase;
        }

        /// <summary>
        /// Called when any touch event occurs on any target.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="touchEvent"></param>
        void OnTouchEvent(object sender, Flash.TouchEventArgs touchEvent)
        {
            // Only moves are filtered; begin, tap, hold and end always reach OnTouch and the
            // bindings.
            if(touchEvent.Type == Flash.TouchEventArgs.TouchType.MOVE)
            {
                if(MoveThresholdFilter(touchEvent.StagePos))
                {
                    // OnTouch listeners run before the bindings for the same event.
                    OnTouch?.Invoke(touchEvent);
                    new List<Binding>(Bindings).ForEach(binding => binding.OnTouchEvent(touchEvent));
                }
            }
            else
            {
                OnTouch?.Invoke(touchEvent);
                new List<Binding>(Bindings).ForEach(binding => binding.OnTouchEvent(touchEvent));
            }
        }

        public event System.Action<Flash.TouchEventArgs> OnTouch;

        #endregion


        #region Internal Classes

        public class TouchInfo
        {
            public Vector2 Position { get; set; }

            public int TouchID { get; private set; }

            public TouchInfo(int touchID, Vector2 position)
            {
                Position = position;
                TouchID = touchID;
            }
        }


        /// <summary>
        /// Represents a specific touch group that will listen for specific events poll from a touch device
        /// and emit an event.
        /// </summary>
        public class Binding : Ixtarex.Engine.Input.IInputSourceBinding
        {
            /// <summary>
            /// The touch action that will dispatch the events that this binding registers for on a touch device.
            /// </summary>
            TouchInputAction TouchAction { get; set; }

            /// <summary>
            /// The touch device this binding will receive input events from.
            /// </summary>
            TouchInputDevice TouchDevice { get; set; }

            /// <summary>
            /// Creates instance of the Binding.
            /// </summary>
            public Binding(TouchInputAction action)
            {
                TouchAction = action;
            }

            /// <summary>
            /// Bind this binding to a device.
            /// </summary>
            /// <param name="inputDevice">The device to bind to.</param>
            /// <param name="action">Unused for touch bindings.</param>
            public void Bind(IInputDevice inputDevice, System.Action<float> action)
            {
                // Binding again to the same device, or binding null while already unbound, does
                // nothing.
                if(TouchDevice == inputDevice)
                {
                    return;
                }

                // Only try to set the touch device if the input device is actually one.
                if(inputDevice is TouchInputDevice)
                {
                    // A binding belongs to one touch device at a time, so it is detached from the
                    // old device before it moves.
                    if(TouchDevice != null)
                    {
                        LogUtils.Error("This $Binding has already been set to another $TouchDevice");

                        //Do stuff to prevent breaking.
                        TouchDevice.OnBindingUnbound(this);
                    }

                    TouchDevice = inputDevice as TouchInputDevice;
                    TouchDevice.OnBindingBound(this);
                }
            }

            /// <summary>
            /// Unbinds from any set device.
            /// </summary>
            public void UnbindAll()
            {
                if(TouchDevice != null)
                {
                    TouchDevice.OnBindingUnbound(this);
                    // Cleared after unbinding so a later Bind to the same device is not skipped by
                    // the equality check at the top of Bind.
                    TouchDevice = null;
                }
            }

            /// <summary>
            /// Called when the $TouchDevice this $TouchBinding bound to receives a touch input.
            /// This is where the touch input event is dispatched through the bound $TouchInputAction.
            /// </summary>
            /// <param name="touchEvent">The flash touch event that was received.</param>
            public void OnTouchEvent(Flash.TouchEventArgs touchEvent)
            {
                TouchAction.Dispatch(touchEvent);
            }
        }
        #endregion
    }
}
