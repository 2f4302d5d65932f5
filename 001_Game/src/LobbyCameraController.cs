/*
 * Drives a lobby camera object by rotating it with one-finger drags and by easing it toward target
 * rotations or positions over time. Touch events from the world's input manager set bits in a
 * state bitmask and apply the drag rotation, while each OnUpdate expires the double-tap window,
 * eases the rotation back inside the inner bounds after a drag ends, or advances whichever timed
 * animation the movement state selects. OnActivate must run before OnUpdate or either Start
 * method, because it fetches the input manager, subscribes the handlers and creates the three
 * scene timers; OnDeactivate removes the subscriptions.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Util;
using SwfInterface;
using System;

namespace Game
{
    [Component("World/LobbyCameraController", false)]
    public class LobbyCameraController : Component
    {
        /// <summary>
        /// Seconds within which a second tap counts as a double tap.
        /// </summary>
        private const float kDoubleClickInterval = 0.5f;
        private float mTapCount;
        private float mLastDist;
        /// <summary>
        /// Previous drag position in stage coordinates; its difference to the next position gives
        /// the movement of each event.
        /// </summary>
        private Vector2 mLastTouchPos;
        /// <summary>
        /// Timed-move endpoints are local positions, timed-rotation endpoints Euler angles in
        /// degrees.
        /// </summary>
        private Vector3 mMoveStartPosition;
        private Vector3 mMoveEndPosition;
        private Vector3 mRotateStartPosition;
        private Vector3 mRotateEndPosition;

        /// <summary>
        /// All three are created in OnActivate and stay null before it.
        /// </summary>
        private SceneTimer mDoubleClickTimer;
        private SceneTimer mAutoMoveTimer;
        private SceneTimer mAutoRotateTimer;

        /// <summary>
        /// StartAutoMoveCamera overwrites this with each requested time, so it keeps the last
        /// value.
        /// </summary>
        [DataBridgeTransient]
        public float AutoMoveDuration { get; set; } = 0.25f;

        /// <summary>
        /// Overwritten by each StartAutoRotateCamera call, including the internal 0.25 second calls
        /// after a drag or an overshoot.
        /// </summary>
        [DataBridgeTransient]
        public float AutoRotateDuration { get; set; } = 0.25f;

        [DataBridgeTransient]
        public float ZoomStateSwitchMoveSpeed { get; set; } = 0.1f;

        /// <summary>
        /// Inner bounds are where the camera comes to rest: (X, Y) pairs for the Euler X and Y
        /// angles, by default X 9..14 and Y -15..18 degrees.
        /// </summary>
        [DataBridgeTransient]
        public Vector2 MinInnerRotationBounds { get; set; } = new Vector2(9, -15);

        [DataBridgeTransient]
        public Vector2 MaxInnerRotationBounds { get; set; } = new Vector2(14, 18);

        /// <summary>
        /// Outer bounds limit rotation while dragging and are wider, X 7..17 and Y -22..25 by
        /// default, so a drag can overshoot the inner range and ease back on release.
        /// </summary>
        [DataBridgeTransient]
        public Vector2 MinOuterRotationBounds { get; set; } = new Vector2(7, -22);

        [DataBridgeTransient]
        public Vector2 MaxOuterRotationBounds { get; set; } = new Vector2(17, 25);

        public CameraComponent MainComponent
        {
            get { return GetComponent<CameraComponent>(); }
        }

        /// <summary>
        /// Values are bits in mState, so several can be set at once, for example TouchTarget
        /// together with MovingManually during a drag.
        /// </summary>
        public enum StateID
        {
            None = 0,
            Active = 1,
            Pinching = 2,
            PinchLock = 3,
            BlockInput = 4,
            MovingManually = 5,
            TouchTarget = 6
        }

        /// <summary>
        /// Exactly one applies at a time and selects what OnUpdate does; Disabled matches no case
        /// there, so nothing runs.
        /// </summary>
        public enum CameraMovementState
        {
            Enabled,
            Disabled,
            AutoMoving,
            AutoRotating
        }

        private BitMask<StateID> mState;
        private CameraMovementState mMovementState;
        private InputManagerComponent mInputManager;

        protected override void OnCreate()
        {
            base.OnCreate();

            LogUtils.Assert(MainComponent != null, "LobbyCameraController is missing its CameraComponent.");
        }

        public void Clamp()
        {
            // Forces the current rotation inside the outer bounds; OnActivate calls it so a camera
            // placed outside them starts within range.
            Vector3 rot = ClampOuterRotationBounds(GameObject.LocalRotation.ToEulerDeg());
            GameObject.LocalRotation = Quaternion.FromEulerDeg(rot);
        }

        public override void OnActivate()
        {
            base.OnActivate();

            mInputManager = World.GetInputManager();
            // Both phases reach the same handler; BEGIN is handled only in the target phase, so a
            // touch start is counted once.
            mInputManager.TargetPhaseTouch += OnTouchEvent;
            mInputManager.BubblePhaseTouch += OnTouchEvent;
            GameApplication.Instance.AppMinimized += OnAppMinimized;
            mInputManager.MouseEventCallback += OnMouseEvent;

            mTapCount = 0.0f;
            mLastDist = 0.0f;
            mLastTouchPos = new Vector2();

            mDoubleClickTimer = new SceneTimer(World);
            mAutoMoveTimer = new SceneTimer(World);
            mAutoRotateTimer = new SceneTimer(World);

            mMovementState = CameraMovementState.Enabled;

            Clamp();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (mDoubleClickTimer.Started && mDoubleClickTimer.CurrentTime.Seconds >= kDoubleClickInterval)
            {
                mDoubleClickTimer.StopTimer();
            }

            switch (mMovementState)
            {
                case CameraMovementState.Enabled:
                    // BlockInput skips the drag handling here, but timed moves and rotations in
                    // the other cases still run.
                    if (IsTouchInputDisabled())
                        break;

                    if (mInputManager.GetTouchCount() == 1)
                    {
                        // Rotation is driven by the touch events.
                    }
                    else if (mInputManager.GetTouchCount() > 1)
                    {
                        // Deal with it somewhere else.
                        mState.Set(StateID.PinchLock);
                    }
                    else if (mState.IsSet(StateID.MovingManually))
                    {
                        // No finger is down and a drag was in progress, so the drag ends here and
                        // a rotation outside the inner bounds eases back over 0.25 seconds.
                        // Example: a drag left at X 16 degrees is brought to 14.
                        mState.Unset(StateID.MovingManually);

                        Vector3 rot = GameObject.LocalRotation.ToEulerDeg();
                        Vector3 clampedRot = ClampInnerRotationBounds(rot);
                        if (clampedRot != rot)
                        {
                            StartAutoRotateCamera(clampedRot, 0.25f, true);
                        }
                    }

                    break;

                case CameraMovementState.AutoMoving:
                    DoAutoMovement();
                    break;

                case CameraMovementState.AutoRotating:
                    DoAutoRotation();
                    break;
            }
        }

        public override void OnDeactivate()
        {
            mInputManager.TargetPhaseTouch -= OnTouchEvent;
            mInputManager.BubblePhaseTouch -= OnTouchEvent;
            mInputManager.MouseEventCallback -= OnMouseEvent;
            GameApplication.Instance.AppMinimized -= OnAppMinimized;
            base.OnDeactivate();
        }

        public void SetState(StateID newState, bool isSet)
        {
            mState.Set(newState, isSet);
        }

        private void ResetTapCount()
        {
            mTapCount = 0.0f;
        }

        private void OnAppMinimized()
        {
            // Clears tracked touches so the touch count starts from zero when the app returns.
            mInputManager.ClearAllTouches();
        }

        private void DoManualRotation(Vector2 stagePos)
        {
            // The first move of a drag sets MovingManually and takes its own position as the
            // previous one, so that event rotates by zero; every drag event also resets the tap
            // count.
            if (!mState.IsSet(StateID.MovingManually))
            {
                mState.Set(StateID.MovingManually);
                mLastTouchPos = stagePos;
            }

            ResetTapCount();

            Vector2 curPos = stagePos;

            Vector2 screenSize = World.GetScreenSize();

            // Movement as a fraction of the screen: a 100 pixel drag on a 1000 pixel wide screen
            // gives 0.1.
            Vector2 movement = (curPos - mLastTouchPos) / screenSize;

            Vector3 displacement3d;

            // Gets the difference between the opposite corners of the screen
            Line3 left = World.MainCamera.ScreenToWorld(new Vector2(0, 0));
            Line3 right = World.MainCamera.ScreenToWorld(screenSize);
            // 50 below is ~the distance from camera to plane.
            Plane cameraToPlane = Plane.FromPointNormal(new Vector3(0, 0, -50), new Vector3(0, 0, 1));
            // Rays through opposite screen corners meet the plane z = -50, giving the view's width
            // and height in world units at that depth.
            Vector3 leftIntersection = cameraToPlane.IntersectWithLine(left);
            Vector3 rightIntersection = cameraToPlane.IntersectWithLine(right);
            Vector3 sideToSideInWorld = rightIntersection - leftIntersection;

            // We will move away from the side where the screen is being pressed. So if you press the left side of the screen, move away from the left.
            displacement3d = -new Vector3(sideToSideInWorld.Y * movement.Y, sideToSideInWorld.X * -movement.X, 0);

            // Vertical drag changes the Euler X angle by -height × movement.Y and horizontal drag
            // the Y angle by width × movement.X; with a width of 40, the 0.1 drag above adds 4
            // degrees to Y before the outer clamp.
            Vector3 localRotation = GameObject.LocalRotation.ToEulerDeg() + displacement3d;
            localRotation = ClampOuterRotationBounds(localRotation);

            GameObject.LocalRotation = Quaternion.FromEulerDeg(localRotation);

            mLastTouchPos = curPos;
        }

        private void DoAutoRotation()
        {
            if (!mAutoRotateTimer.Started)
                return;
            if (mAutoRotateTimer.CurrentTime.Seconds < AutoRotateDuration)
            {
                // Smoothstep of elapsed time over duration is the blend factor, so the angle eases
                // between start and end.
                Vector3 nextLocalRotation = Vector3.Lerp(mRotateStartPosition, mRotateEndPosition, GameMath.SmoothStep((float)(mAutoRotateTimer.CurrentTime.Seconds / AutoRotateDuration)));
                GameObject.LocalRotation = Quaternion.FromEulerDeg(nextLocalRotation);
            }
            else
            {
                // The end angle is never written on the final step, so the last frame may stop
                // short of it; a squared distance of at most 1, that is one degree, from the inner
                // bounds counts as done, otherwise a clamped 0.25 second rotation restarts from
                // the current angle.
                mAutoRotateTimer.StopTimer();

                Vector3 cur = GameObject.LocalRotation.ToEulerDeg();

                Vector3 clamped = ClampInnerRotationBounds(cur);

                float difference = (cur - clamped).LengthSq;
                if (difference <= 1.0f)
                {
                    mMovementState = CameraMovementState.Enabled;
                }
                else
                {
                    StartAutoRotateCamera(cur, 0.25f);
                }
            }
        }

        public void StartAutoRotateCamera(Vector3 rotation, float time, bool clampBounds = true)
        {
            // Restarting the timer replaces any rotation in progress, and the start angle is read
            // from the object now, so a new call continues from wherever the previous one left it.
            if (mAutoRotateTimer.Started)
            {
                mAutoRotateTimer.StopTimer();
            }
            mAutoRotateTimer.StartTimer();

            if (clampBounds == true)
            {
                mRotateEndPosition = ClampInnerRotationBounds(rotation);
            }
            else
            {
                mRotateEndPosition = rotation;
            }

            mRotateStartPosition = GameObject.LocalRotation.ToEulerDeg();

            mMovementState = CameraMovementState.AutoRotating;
            AutoRotateDuration = time;

            // A zero or negative time snaps straight to the inner-clamped rotation and stops the
            // timer. Control then returns to the Enabled state.
            if (time <= 0.0f)
            {
                Vector3 clampedRot = ClampInnerRotationBounds(rotation);
                GameObject.LocalRotation = Quaternion.FromEulerDeg(clampedRot);
                mAutoRotateTimer.StopTimer();
                mMovementState = CameraMovementState.Enabled;
            }
        }

        private void DoPanMovement(Vector2 stagePos)
        {
            // Same drag bookkeeping and corner projection as the rotation drag, but the
            // displacement moves the world position opposite to the drag along X and Y, with no
            // clamping.
            if (!mState.IsSet(StateID.MovingManually))
            {
                mState.Set(StateID.MovingManually);

                mLastTouchPos = stagePos;
            }

            ResetTapCount();

            Vector2 curPos = stagePos;

            Vector2 screenSize = World.GetScreenSize();

            Vector2 movement = (curPos - mLastTouchPos) / screenSize;

            Vector3 displacement3d;

            // Gets the difference between the opposite corners of the screen
            Line3 left = World.MainCamera.ScreenToWorld(new Vector2(0, 0));
            Line3 right = World.MainCamera.ScreenToWorld(screenSize);
            // 50 below is ~the distance from camera to plane.
            Plane cameraToPlane = Plane.FromPointNormal(new Vector3(0, 0, -50), new Vector3(0, 0, 1));
            Vector3 leftIntersection = cameraToPlane.IntersectWithLine(left);
            Vector3 rightIntersection = cameraToPlane.IntersectWithLine(right);
            Vector3 sideToSideInWorld = rightIntersection - leftIntersection;

            // We will move away from the side where the screen is being pressed. So if you press the left side of the screen, move away from the left.
            displacement3d = -new Vector3(sideToSideInWorld.X * movement.X, sideToSideInWorld.Y * movement.Y, 0);

            Vector3 position = GameObject.WorldPosition + displacement3d;
            GameObject.WorldPosition = position;

            mLastTouchPos = curPos;
        }

        private void DoAutoMovement()
        {
            if (!mAutoMoveTimer.Started)
                return;

            // A timed move ends with no correction, so the final position is whatever the last
            // frame inside the duration produced.
            if (mAutoMoveTimer.CurrentTime.Seconds < AutoMoveDuration)
            {
                Vector3 position = Vector3.Lerp(mMoveStartPosition, mMoveEndPosition,
                    GameMath.SmoothStep((float)(mAutoMoveTimer.CurrentTime.Seconds / AutoMoveDuration)));
                GameObject.LocalPosition = position;
            }
            else
            {
                mAutoMoveTimer.StopTimer();
                mMovementState = CameraMovementState.Enabled;
            }
        }

        public void StartAutoMoveCamera(Vector3 position, double time, bool clampBoundaries = true)
        {
            if (mAutoMoveTimer.Started)
            {
                mAutoMoveTimer.StopTimer();
            }
            mAutoMoveTimer.StartTimer();

            // The end position is the requested position, whatever clampBoundaries says.
            mMoveEndPosition = position;

            mMoveStartPosition = GameObject.LocalPosition;

            mMovementState = CameraMovementState.AutoMoving;
            AutoMoveDuration = (float)time;

            // With zero or negative time the position is set at once but the state stays
            // AutoMoving; the next update finds the elapsed time already at or past the duration,
            // stops the timer and returns to Enabled.
            if (time <= 0.0)
            {
                GameObject.LocalPosition = position;
            }
        }

        private bool IsTouchInputDisabled()
        {
            return mState.IsSet(StateID.BlockInput);
        }

        private void OnTouchEvent(TouchEventArgs touchEvent)
        {
            if (IsTouchInputDisabled())
                return;

            switch (touchEvent.Type)
            {
                case TouchEventArgs.TouchType.BEGIN:
                    if (touchEvent.Phase == EventPhase.Target)
                    {
                        // If two fingers are on the screen, stop whatever we are doing and do the pinch thing.
                        if (mInputManager.GetTouchCount() > 1)
                        {
                            ResetTapCount();

                            // Calculate the distance between the 1st and 2nd touch
                            Vector2 ptA = mInputManager.GetTouchInfoAtIndex(0).Position;
                            Vector2 ptB = mInputManager.GetTouchInfoAtIndex(1).Position;
                            mLastDist = (ptA - ptB).Length;
                        }
                        else
                        {
                            // A single finger starts the tap window if needed and counts the tap;
                            // a second tap within 0.5 seconds resets the count, and the timer is
                            // stopped once more than one tap is counted either way.
                            mLastTouchPos = touchEvent.StagePos;

                            if (!mDoubleClickTimer.Started)
                            {
                                mDoubleClickTimer.StartTimer();
                            }
                            ++mTapCount;
                            if (mTapCount > 1.0)
                            {
                                if (mDoubleClickTimer.Started &&
                                    mDoubleClickTimer.CurrentTime.Seconds <= kDoubleClickInterval)
                                {
                                    ResetTapCount();
                                }

                                mDoubleClickTimer.StopTimer();
                            }
                            // TouchTarget gates MOVE handling, so only a touch that began in the
                            // target phase can rotate the camera.
                            mState.Set(StateID.TouchTarget);
                        }
                    }

                    break;

                case TouchEventArgs.TouchType.MOVE:
                    if (mState.IsSet(StateID.TouchTarget))
                    {
                        if (mInputManager.GetTouchCount() > 1)
                        {
                            // Pinching
                        }
                        else if (mInputManager.GetTouchCount() == 1)
                        {
                            DoManualRotation(touchEvent.StagePos);
                        }
                    }

                    break;

                case TouchEventArgs.TouchType.END: {
                        // Only the primary touch ending clears TouchTarget; lifting another finger
                        // leaves it set.
                        if (touchEvent.PrimaryTouch)
                        {
                            mState.Unset(StateID.TouchTarget);
                        }
                        break;
                    }
            }

        }

        private void OnMouseEvent(Mouse mouse)
        {
        }

        private Vector3 ClampInnerRotationBounds(Vector3 rot)
        {
            return MathUtils.ClampXY(rot, MinInnerRotationBounds, MaxInnerRotationBounds);
        }
        private Vector3 ClampOuterRotationBounds(Vector3 rot)
        {
            return MathUtils.ClampXY(rot, MinOuterRotationBounds, MaxOuterRotationBounds);
        }
    }
}
