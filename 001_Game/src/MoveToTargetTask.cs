/*
 * Tweens an object from its current world position to a target and finishes when the tween
 * completes. OnRun adds a TweenTransformAction if the object has none and records that it did, so
 * OnFinish removes only a component this task added. An optional interpolation function is handed
 * to the tween unchanged.
 */
using Ixtarex.Engine;
using System;


namespace Game
{
    public class MoveToTargetTask : GameTask
    {
        public GameObject mTweenObject;
        private Vector3 mTargetPosition;
        private float mDuration;

        /// <summary>
        /// May be null, and it is passed to StartTween as is.
        /// </summary>
        protected Func<float, float> InterpolationFunction;

        protected GameObject TweenObject { get => mTweenObject; }
        protected Vector3 TargetPosition { get => mTargetPosition; }
        protected float Duration { get => mDuration; }

        private bool mTweenComponentAdded = false;

        public MoveToTargetTask(GameObject tweenObject, Vector3 targetPosition, float duration, Func<float, float> interFunc = null)
        {
            mTweenObject = tweenObject;
            mTargetPosition = targetPosition;
            mDuration = duration;
            InterpolationFunction = interFunc;
        }

        protected override void OnRun()
        {
            if (mTweenObject.GetComponent<TweenTransformAction>() == null)
            {
                mTweenObject.AddComponent<TweenTransformAction>();
                mTweenComponentAdded = true;
            }

            TweenTransformAction tweenAction = mTweenObject.GetComponent<TweenTransformAction>();

            // The start position is read when the task runs, not when it is constructed.
            tweenAction.StartTween(new TweenTransform(mTweenObject.WorldPosition),
                               new TweenTransform(mTargetPosition),
                               mDuration,
                               OnFinish,
                               InterpolationFunction);
        }

        protected virtual void OnFinish()
        {
            if (mTweenComponentAdded)
            {
                mTweenObject.RemoveComponent<TweenTransformAction>();
            }

            Finish();
        }
    }
}
