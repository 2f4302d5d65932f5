/*
 * Moves an object to a target position while its minifig controller plays an animation. The short
 * constructor sets the move duration to the clip's length, so the move and the clip take the same
 * time.
 */
using Ixtarex.Engine;


namespace Game
{
    public class MoveToTargetAndAnimateMinifigTask : MoveToTargetTask
    {
        private string mAnimationName;

        private MinifigAPControllerFrontEnd mController;

        public MoveToTargetAndAnimateMinifigTask(GameObject tweenObject, Vector3 targetPosition, string animationName)
            : this(tweenObject, targetPosition, animationName, GetDurationBasedOnAnimationClip(tweenObject, animationName))
        {
        }

        public MoveToTargetAndAnimateMinifigTask(GameObject tweenObject, Vector3 targetPosition, string animationName, float duration)
            : base(tweenObject, targetPosition, duration)
        {
            mAnimationName = animationName;
            // May be null, in which case the task only moves the object.
            mController = tweenObject.GetComponent<MinifigAPControllerFrontEnd>();
        }

        protected override void OnRun()
        {
            if (mController != null)
            {
                // The animation starts before base.OnRun starts the tween, so the two begin
                // together.
                mController.PlayAnimation(mAnimationName, false);
            }

            base.OnRun();
        }

        private static float GetDurationBasedOnAnimationClip(GameObject gameObject, string mAnimationClipName)
        {
            RuntimeAnimationBinderComponent animationBinder = gameObject.GetComponent<RuntimeAnimationBinderComponent>();

            if (animationBinder != null)
            {
                int clipIndex = animationBinder.GetClipIndex(mAnimationClipName);

                if (clipIndex != -1)
                {
                    // The clip length is divided by 1000, so a length of 1500 gives 1.5.
                    return (float)animationBinder.GetClipLength(clipIndex) / 1000;
                }
            }
            // A missing binder or an unknown clip gives a duration of 0.
            return 0;
        }
    }
}
