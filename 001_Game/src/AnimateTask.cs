using Game;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Plays one named clip on an embedded animator and finishes when the animator reports
	/// "clipEnd".
	/// </summary>
	public class AnimateTask : GameTask
	{
		private EmbeddedAnimatorComponent Animator;
		string AnimationName;

		public AnimateTask(GameObject gameObject, string animationName)
		{
			Animator = gameObject.GetComponent<EmbeddedAnimatorComponent>();
			AnimationName = animationName;
		}

		/// <summary>
		/// Finish is called at once when there is nothing to play, so the sequence never stalls.
		/// </summary>
		protected override void OnRun()
		{		
			// Skip if animation will not be played, because the target animator is missing or animation clip not found.
			if (Animator == null)
			{
				Finish();
			}
			else if (Animator.CurrentClip_Values.ContainsKey(AnimationName))
			{
				ActionPhaseManager actionManager = ActionPhaseManager.Instance;
				// The speed handler unsubscribes itself after its first call, so only the first
				// speed change during the clip is applied.
				actionManager.OnBattleSpeedChanged += OnBattleSpeedChanged;

				Animator.CurrentClipName = AnimationName;
				Animator.EventHandlers += OnAbilityAnimationEvent;
				// Starts at the current battle speed so that the clip keeps pace with the rest of
				// the battle.
				Animator.TimeScale = actionManager.BattleSpeed;
			}
			else
			{
				Finish();
			}

		}

		/// <summary>
		/// Event handler for updating the battle speeds of the mini figures.
		/// </summary>
		private void OnBattleSpeedChanged(object sender, float battleSpeed)
		{
			ActionPhaseManager actionManager = ActionPhaseManager.Instance;
			actionManager.OnBattleSpeedChanged -= OnBattleSpeedChanged;

			Animator.TimeScale = battleSpeed;
		}

		private void OnAbilityAnimationEvent(object sender, AnimatorEventArgs e)
		{		
			if (e.Name == "clipEnd")
			{
				Animator.EventHandlers -= OnAbilityAnimationEvent;
				Finish();
			}		
		}
	}
}
