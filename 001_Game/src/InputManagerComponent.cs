/*
 * Starts a touch device bound to the world's SWF component and subscribes to raw input and touch
 * events. It re-raises mouse and keyboard devices, and touch events by phase, through its own
 * events. OnStop reverses the registration and clears the SWF button manager. All events start
 * with an empty delegate, so raising them needs no null check.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;

namespace Game
{
    [global::Ixtarex.Engine.KeepInHeadlessMode(false)]
    [global::Ixtarex.Engine.Component ("World/Scene/InputManagerComponent")]
    public sealed class InputManagerComponent : GameInputManagerComponent
    {
        private TouchInputDevice mTouchDevice;
        private InputManager InputManager
        {
            get { return GameApplication.Instance.GetSystem<InputManager>(); }
        }

        /// <summary>
        /// Looks the component up in the world's globals on every access and does not cache it.
        /// </summary>
        public static InputManagerComponent Instance
        {
            get { return GameApplication.Instance.World.GetGlobalComponent<InputManagerComponent>(); }
        }

        public event Action<Mouse> MouseEventCallback = delegate { };

        public event Action<Keyboard> KeyboardEventCallback = delegate { };

        public event Action<TouchEventArgs> TouchEventCallback = delegate { };
        public event Action<TouchEventArgs> CapturePhaseTouch = delegate { };
        public event Action<TouchEventArgs> TargetPhaseTouch = delegate { };
        public event Action<TouchEventArgs> BubblePhaseTouch = delegate { };

        public override void OnStart()
        {
            base.OnStart();
            mTouchDevice = new TouchInputDevice(World.GetSWFComponent());
            AddDevice( mTouchDevice );
            InputManager.OnInputReceived += OnInputReceived;
            mTouchDevice.OnTouch += OnTouchInputReceived;
        }

        public override void OnStop()
        {
            if (mTouchDevice != null)
            {
                // The device's own registrations are released before it is removed from this
                // manager.
                mTouchDevice.UnregisterEvents();
                RemoveDevice(mTouchDevice);
                mTouchDevice.OnTouch -= OnTouchInputReceived;
            }
            InputManager.OnInputReceived -= OnInputReceived;
            SwfInterface.SwfButtonManager.Clear();
            base.OnStop();
        }

        /// <summary>
        /// mTouchDevice is only set in OnStart, so the touch helpers require that OnStart has run.
        /// </summary>
        public int GetTouchCount()
        {
            return mTouchDevice.TouchCount;
        }

        public TouchInputDevice.TouchInfo GetTouchInfoAtIndex(int index)
        {
            return mTouchDevice.GetTouchInfoAtIndex(index);
        }

        public void ClearAllTouches()
        {
            mTouchDevice.ClearAll();
        }

        /// <summary>
        /// Raises at most one phase event, then always raises TouchEventCallback afterwards.
        /// </summary>
        private void OnTouchInputReceived(TouchEventArgs eventArgs)
        {
            if (eventArgs.IsInCapturePhase())
            {
                CapturePhaseTouch(eventArgs);
            }
            else if (eventArgs.IsInTargetPhase())
            {
                TargetPhaseTouch(eventArgs);
            }
            else if (eventArgs.IsInBubblePhase())
            {
                BubblePhaseTouch(eventArgs);
            }
            TouchEventCallback(eventArgs);
        }

        /// <summary>
        /// Two separate checks, not else-if, so a device matching both types raises both events.
        /// </summary>
        private void OnInputReceived(IInputDevice inputDevice)
        {
            if (inputDevice is Mouse)
            {
                Mouse mouseInput = (Mouse)inputDevice;
                MouseEventCallback(mouseInput);
            }

            if (inputDevice is Keyboard)
            {
                Keyboard keyInput = (Keyboard)inputDevice;
                KeyboardEventCallback(keyInput);
            }
        }
    }
}
