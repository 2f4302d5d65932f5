/*
 * Waits for a named animator event on a game object and then finishes. The animator is looked up
 * once, on the object itself or else on the first descendant that has one. OnRun subscribes to its
 * events, and the first event with a matching name unsubscribes the task and finishes it. If no
 * animator was found, the task finishes as soon as it runs.
 */
using Ixtarex.Engine;


namespace Game
{
    public class ListenToAnimationEventTask : GameTask
    {
        private GameObject mGameObject;
        private string mAnimationEvent;
        private BaseAnimatorComponent mAnimator;

        public ListenToAnimationEventTask(GameObject gameObject, string animationEvent)
        {
            mGameObject = gameObject;
            mAnimationEvent = animationEvent;
            // The lookup happens at construction, so an animator added between construction and
            // Run is not seen.
            mAnimator = FindAnimator(gameObject);
        }

        private BaseAnimatorComponent FindAnimator(GameObject obj)
        {
            if (obj.GetComponent<BaseAnimatorComponent>() != null)
            {
                return obj.GetComponent<BaseAnimatorComponent>();
            }

            var children = obj.AllChildren.ToComponentList<BaseAnimatorComponent>();

            if (children.Count > 0)
            {
                return children[0];
            }

            return null;
        }

        protected override void OnRun()
        {
            if (mAnimator != null)
            {
                mAnimator.EventHandlers += OnAnimationEvent;
            }
            else
            {
                Finish();
            }
        }

        private void OnAnimationEvent(object sender, AnimatorEventArgs e)
        {
            if (e.Name == mAnimationEvent)
            {
                // Unsubscribing before Finish stops later events of the same name from finishing
                // the task again.
                mAnimator.EventHandlers -= OnAnimationEvent;
                Finish();
            }
        }
    }
}
