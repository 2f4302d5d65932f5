/*
 * A camera controller for GSSetExaminationMode that turns input into motion around that state's
 * LookAt point. A single-touch drag pans the object in its own left/up plane. It then re-aims the
 * object at LookAt and puts it ZoomDistance back along its facing, so panning becomes an orbit at
 * a fixed radius. A two-finger pinch, or the mouse wheel, changes ZoomDistance within the range
 * set on activation. Activation, and every drag, read the current game state as
 * GSSetExaminationMode.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using static Game.InputManagerComponent;

namespace Game
{
    [Component( "UI/Controller/SetExaminationCameraController", false )]
    internal class SetExaminationCameraController : Component
    {
        /// <summary>
        /// This is the radius kept from LookAt. Each drag places the object exactly this far back
        /// along its facing.
        /// </summary>
        public float ZoomDistance { get; private set; }
        /// <summary>
        /// This scales stage-space touch deltas into movement. At 0.05, a 100-unit drag moves 5
        /// units.
        /// </summary>
        public float MovementDampner { get; set; } = 0.05f;
        /// <summary>
        /// This is the previous pinch separation. Zero means no pinch is in progress.
        /// </summary>
        float mLastDist = 0;
        Vector2 mLastTouchPos = default(Vector2);
        float mMaxZoom;
        float mMinZoom;

        public override void OnActivate()
        {
            InputManagerComponent input = World.GetInputManager();
            input.TouchEventCallback += OnTouchEvent;
            input.MouseEventCallback += OnMouseEventDebugOnly;
            // NaN means there is no drag origin, so a MOVE event is ignored until a HOLD arrives.
            mLastTouchPos = Vector2.NaN;

            GameStateManager gsm = GameStateManager.Instance;
            // The "as" cast yields null when the current state is another type, and the next line
            // then throws.
            GSSetExaminationMode this_gs = gsm.CurrentGameState as GSSetExaminationMode;
            Vector3 lookAt = this_gs.LookAt;
            // Only the Z difference counts. For example, with the camera at Z 0 and LookAt at Z
            // 2.5, the zoom starts at 2.5, with a maximum of 2.5 and a minimum of about 0.833.
            ZoomDistance = System.Math.Abs( ( GameObject.WorldPosition - lookAt ).Z );
            mMaxZoom = ZoomDistance;
            mMinZoom = ZoomDistance / 3;
        }

        /// <summary>
        /// This redefines the zoom range as [distance/3, distance] around the new value. It does
        /// not move the object.
        /// </summary>
        public void SetZoomDistance( float distance )
        {
            ZoomDistance = distance;
            mMaxZoom = ZoomDistance;
            mMinZoom = ZoomDistance / 3;
        }

        public override void OnDeactivate()
        {
            InputManagerComponent input = World.GetInputManager();
            input.TouchEventCallback -= OnTouchEvent;
            input.MouseEventCallback -= OnMouseEventDebugOnly;
        }

        public override void OnUpdate()
        {
        }

        private void OnTouchEvent( TouchEventArgs touchEvent )
        {
            // With more than one finger down, every touch event goes to pinch zoom and panning is
            // skipped. mLastTouchPos is left as it was.
            if( World.GetInputManager().GetTouchCount() > 1 )
            {
                DoManualZoom();
                return;
            }

            // Clearing this lets the next pinch start from its own first separation instead of a
            // stale one.
            mLastDist = 0;
            switch( touchEvent.Type )
            {
                case TouchEventArgs.TouchType.HOLD:
                {
                    mLastTouchPos = touchEvent.StagePos;
                    break;
                }
                case TouchEventArgs.TouchType.MOVE:
                {
                    if( !mLastTouchPos.IsNaN )
                    {
                        Vector2 worldPos = touchEvent.StagePos;
                        Vector2 deltaPos = worldPos - mLastTouchPos;

                        // We want new position to be the offset from the sets position
                        Vector3 pos = GameObject.LocalPosition;
                        // A positive X delta moves along the object's left axis, and a positive Y
                        // delta moves along its up axis, both scaled by MovementDampner.
                        pos += GameObject.WorldRotation * Vector3.Left * deltaPos.X * MovementDampner;
                        pos += GameObject.WorldRotation * Vector3.Up * deltaPos.Y * MovementDampner;
                        GameStateManager gsm = GameStateManager.Instance;
                        GSSetExaminationMode this_gs = gsm.CurrentGameState as GSSetExaminationMode;
                        Vector3 lookAt = this_gs.LookAt;
                        // The height is clamped so the object never drops below LookAt's Y.
                        if( ( pos - lookAt ).Y < 0 ) // Prevent Camera from going under the ground
                        {
                            pos.Y = lookAt.Y;
                        }
                        GameObject.LocalPosition = pos;

                        // We then want to offset the X and Y based on the world space of the camera... always need to zoom forward
                        Vector3 towardsSet = Vector3.Normalize( lookAt - GameObject.WorldPosition );
                        // The object is re-aimed at LookAt and then set exactly ZoomDistance
                        // behind it. The pan step therefore changes only the direction, not the
                        // distance.
                        Quaternion offsetRotation = Quaternion.LookRotation( towardsSet, Vector3.Up );
                        GameObject.LocalRotation = offsetRotation;
                        GameObject.LocalPosition = lookAt + offsetRotation * Vector3.Back * ZoomDistance;

                        // The new position becomes the origin for the next MOVE delta.
                        mLastTouchPos = worldPos;
                    }
                    break;
                }
                case TouchEventArgs.TouchType.END:
                {
                    // The origin is cleared, so later MOVE events are ignored until a new HOLD
                    // arrives.
                    mLastTouchPos = Vector2.NaN;
                    break;
                }
            }
        }

        /// <summary>
        /// Each wheel unit changes the zoom by -0.75, and the change is clamped so ZoomDistance
        /// stays in [mMinZoom, mMaxZoom]. For example, from 2.5 with a minimum of 0.833, a wheel
        /// value of +1 gives -0.75, which is within [-1.667, 0], so the zoom becomes 1.75.
        /// </summary>
        private void OnMouseEventDebugOnly( Mouse obj )
        {
            if( obj.Wheel != 0 )
            {
                float lastZoom = obj.Wheel * -0.75f;
                lastZoom = GameMath.Clamp( lastZoom, mMinZoom - ZoomDistance, mMaxZoom - ZoomDistance );
                ZoomDistance += lastZoom;
                // The object moves along its local back axis by the same amount, so its position
                // matches the new ZoomDistance.
                GameObject.LocalPosition += GameObject.LocalRotation * Vector3.Back * lastZoom;
            }
        }

        /// <summary>
        /// This uses only the first two touches. Fingers moving closer give a positive delta, which
        /// increases ZoomDistance and moves the object back. For example, a separation falling from
        /// 200 to 160 gives 40 × 0.025 = 1.0 before clamping.
        /// </summary>
        private void DoManualZoom()
        {
            InputManagerComponent inputManager = World.GetInputManager();
            Vector2 touch_1_Pos = inputManager.GetTouchInfoAtIndex( 0 ).Position;
            Vector2 touch_2_Pos = inputManager.GetTouchInfoAtIndex( 1 ).Position;

            float currentDist = (touch_1_Pos - touch_2_Pos).Length;
            // On the first pinch event the delta is zero, because there is no earlier separation
            // to compare against.
            if( mLastDist == 0 ) mLastDist = currentDist;
            float lastZoom = ( mLastDist - currentDist ) * 0.025f;
            lastZoom = GameMath.Clamp( lastZoom, mMinZoom - ZoomDistance, mMaxZoom - ZoomDistance );
            ZoomDistance += lastZoom;
            GameObject.LocalPosition += GameObject.LocalRotation * Vector3.Back * lastZoom;
            mLastDist = currentDist;
        }
    }
}
