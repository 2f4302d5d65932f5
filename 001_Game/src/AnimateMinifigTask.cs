/*
 * Plays a named animation on the object's minifig controller as a game task. On run it starts the
 * clip with the given speed and loop setting and listens for the controller's animation-ended
 * event. When that event reports the same clip name, it unsubscribes and finishes. If the object
 * has no controller, the task finishes at once.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	public class AnimateMinifigTask : GameTask
	{
		MinifigAPControllerFrontEnd mController;
		string mAnimationName;
		bool mLoop;
		float mSpeed;

		public AnimateMinifigTask(GameObject gameObject, string animationName, float speed = 1f, bool loop = false)
		{
			mController = gameObject.GetComponent<MinifigAPControllerFrontEnd>();
			mAnimationName = animationName;
			mSpeed = speed;
			mLoop = loop;
		}

		protected override void OnRun()
		{
			if (mController == null)
			{
				Finish();
			}
			else
			{
				var binder = mController.GetComponent<RuntimeAnimationBinderComponent>();

				mController.PlayAnimation(mAnimationName, false);
				mController.AnimationController.CurrentAnimationTimeScale = mSpeed;
				mController.AnimationController.OnAnimationEnded += OnAnimationEnded;

				binder.Loop = mLoop;
			}

		}

		private void OnAnimationEnded(object sender, string anim)
		{
			// Ended events for other clips are ignored, so the task waits only for its own clip.
			if(anim == mAnimationName)
			{
				mController.AnimationController.OnAnimationEnded -= OnAnimationEnded;
				Finish();
			}
		}
	}
}
