/*
 * Spins its object about the Y axis by one degree each update, and lets a horizontal touch drag
 * turn it instead. A touch begin pauses the spin and an end resumes it. RotateBackToOriginal stops
 * both and tweens back to the rotation recorded in OnStart.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

namespace Game
{
    [Component("Action/SmoothRotator", false)]
    public class SmoothRotator : Component
    {
        private bool mAutoRotate = false;
        private Vector2 mTouchOrigin;
        private Quaternion mOriginalRotation;

        public override void OnStart()
        {
            InputManagerComponent.Instance.TouchEventCallback += OnTouchAction;
            // The local rotation at start is what RotateBackToOriginal later returns to.
            mOriginalRotation = GameObject.LocalRotation;
            mAutoRotate = true;
        }

        public void RotateBackToOriginal(float rotationTime = 1f, System.Action cb = null)
        {
            
            // Unsubscribing first stops a later touch end from restarting the spin during or after
            // the tween.
            InputManagerComponent.Instance.TouchEventCallback -= OnTouchAction;
            mAutoRotate = false;
            GameObject.GetOrAddComponent<TweenTransformAction>().StartTween(new TweenTransform(GameObject.LocalRotation),
                new TweenTransform(mOriginalRotation), rotationTime, cb);
        }

        private void OnTouchAction(TouchEventArgs obj)
        {
            if (obj.Type == TouchEventArgs.TouchType.BEGIN)
            {
                mAutoRotate = false;
                mTouchOrigin = obj.StagePos;
            }
            else if(obj.Type == TouchEventArgs.TouchType.END)
                mAutoRotate = true;
            else if (obj.Type == TouchEventArgs.TouchType.MOVE)
            {
                // The origin moves to each new position, so every move applies only the change
                // since the last event.
                Rotate(mTouchOrigin, obj.StagePos);
                mTouchOrigin = obj.StagePos;
            }
        }

        private void Rotate(Vector2 origin, Vector2 touchPos)
        {
	        float xOffset = touchPos.X - origin.X;
	        // A drag the width of the screen turns a full 360 degrees; e.g. on a 1080-wide screen
	        // a 30-unit drag gives 30 / 3 = 10 degrees.
	        float rotationAngle = xOffset / (GameApplication.Instance.World.GetScreenSize().X / 360);
	        GameObject.Rotate(Quaternion.FromEulerDeg(new Vector3(0,rotationAngle,0)));
        }
        
        private void AutoRotate()
        {
	        // The step is per update, not per second, so the spin speed follows the frame rate.
	        GameObject.Rotate(Quaternion.FromEulerDeg(new Vector3(0,1,0)));
        }

        public override void OnUpdate()
        {
            if(mAutoRotate)
                AutoRotate();
        }

        protected override void OnDestroy()
        {
            InputManagerComponent.Instance.TouchEventCallback -= OnTouchAction;
            mAutoRotate = false;
            base.OnDestroy();
        }
    }
}
