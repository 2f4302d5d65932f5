/*
 * Plays one-shot clips on a minifig's RuntimeAnimationBinderComponent, queues clips asked for
 * while one is running, and falls back to a looping idle clip chosen from the minifig's condition.
 * Starting a clip attaches OnAnimationComplete. When its "clipEnd" event arrives, the next queued
 * clip plays, or, if none is queued, the handler is detached and idle resumes. OnAnimationEnded is
 * raised in either case. EventRefCounter stays at 0 or 1, so the handler is attached at most once.
 * Playback speed is battle speed times CurrentAnimationTimeScale. It follows battle speed changes
 * until the minifig is killed and again after revival.
 */
using Ixtarex.Engine;

namespace Game
{
	public class MinifigAnimationController
	{
		public delegate void AnimationEndedDelegate(object sender, string animation);

		enum ControllerState
		{
			Idle,
			Animating
		}

		ControllerState State;
		MinifigAPControllerFrontEnd Controller;
		RuntimeAnimationBinderComponent Animator;

		public AnimationEndedDelegate OnAnimationEnded;

		/// <summary>
		/// For example, BattleSpeed 2 with a clip scale of 0.5 gives a time scale of 1.
		/// </summary>
		private float TimeScale => ActionPhaseManager.Instance.BattleSpeed * CurrentAnimationTimeScale;
		public float CurrentAnimationLength => Animator.CurrentClipLength;
		/// <summary>
		/// Compares against "Idle", the label PlayIdleAnimation stores, not the idle clip names
		/// that IsIdleAnimation checks.
		/// </summary>
		public bool bIsIdle => CurrentAnimationName == "Idle";
		public bool bHasQueuedAnimations => QueuedAnimations.Count > 0;

		public string CurrentAnimationName;

		private System.Collections.Generic.Queue<string> QueuedAnimations = new System.Collections.Generic.Queue<string>();

		public float CurrentAnimationTimeScale = 1.0f;

		int EventRefCounter = 0;

		public MinifigAnimationController(MinifigAPControllerFrontEnd controller)
		{
			Controller = controller;
			Animator = controller.GetComponent<RuntimeAnimationBinderComponent>();
			Controller.OnInitialized += OnInitialized;

			Controller.OnMinifigRevived += OnRevived;
			Controller.OnMinifigKilled += OnKilled;

			ActionPhaseManager.Instance.OnBattleSpeedChanged += OnBattleSpeedChanged;
		}

		public bool PlayAnimation(string animationName)
		{
			// A clip starts only when the state is Idle. While another clip is running, the name
			// is queued and false is returned.
			if (State == ControllerState.Idle)
			{
				Animator.Loop = false;
				Animator.CurrentClipName = animationName;

				if (EventRefCounter == 0)
				{
					Animator.EventHandlers += OnAnimationComplete;
					EventRefCounter++;
				}

				State = ControllerState.Animating;
				CurrentAnimationName = animationName;

				return true;
			}
			else
			{
				// Queued names are played first-in, first-out by OnAnimationComplete as each clip
				// ends.
				QueuedAnimations.Enqueue(animationName);
				return false;
			}
		}

		/// <summary>
		/// Animations that can be cut short when we want/need to play something else
		/// </summary>
		public bool PlayAnimationInterruptible(string animationName)
		{
			// A missing clip takes the completion path at once, as if a clip had ended. The queue
			// still advances and OnAnimationEnded still fires.
			if (!HasAnimation(animationName))
			{
				OnAnimationComplete(this, new AnimatorEventArgs("clipEnd", 0.0f));
				return false;
			}

			Animator.Loop = false;
			Animator.CurrentClipName = animationName;

			if (EventRefCounter == 0)
			{
				Animator.EventHandlers += OnAnimationComplete;
				EventRefCounter++;
			}

			// The state is left Idle, so a later PlayAnimation call replaces this clip instead of
			// queuing behind it.
			State = ControllerState.Idle;

			return true;
		}

		public void PlayAnimationWithRandomOffset(string animationName)
		{
			if (PlayAnimation(animationName))
			{
				var random = ActionPhaseDataManager.Instance.Random;
				// The random start point applies only when the clip actually started; a queued
				// clip begins from time 0.
				Animator.Time = (float)random.NextDouble() * Animator.CurrentClipLength;
			}
		}

		private void OnAnimationComplete(object sender, AnimatorEventArgs e)
		{
			if (e.Name == "clipEnd")
			{
				string animation = CurrentAnimationName;

				//Reset any time scale that we have set
				CurrentAnimationTimeScale = 1.0f;

				//The manual Update() call might cause rollover into the same animation, so we check for that and restart it
				if (Animator.Time == 0.0f && HasAnimation(CurrentAnimationName))
				{
					// The state must be Idle first, or PlayAnimation would queue the name instead
					// of restarting it.
					State = ControllerState.Idle;
					PlayAnimation(CurrentAnimationName);
					OnAnimationEnded?.Invoke(Controller, animation);
					return;
				}

				//Check for queued animation
				if (QueuedAnimations.Count > 0)
				{
					// The next clip plays while the state stays Animating and the handler stays
					// attached, so its own end event lands here too.
					var nextAnim = QueuedAnimations.Dequeue();
					Animator.CurrentClipName = nextAnim;
					CurrentAnimationName = nextAnim;
				}
				else
				{
					// With the queue empty, the handler is detached so the looping idle clip
					// raises no completion calls.
					if (EventRefCounter > 0)
					{
						Animator.EventHandlers -= OnAnimationComplete;
						EventRefCounter--;
					}

					// A clip that was already looping ends without switching to idle.
					if (!Animator.Loop)
						PlayIdleAnimation();
				}

				OnAnimationEnded?.Invoke(Controller, animation);
			}
		}

		public void PlayIdleAnimation()
		{
			State = ControllerState.Idle;

			string idleAnim = "battle_idle_player";

			// Priority order: stun first, then low health, then enemy team. If none applies, the
			// player idle clip plays.
			if (Controller.EffectsManager.HasActiveEffect(AbilityEffectModifier.Stun))
			{
				idleAnim = "battle_stunned";
			}
			else if (Controller.HealthPercentage <= Controller.HPLowThreshold)
			{
				idleAnim = "battle_idle_damaged";
			}
			else if (Controller.TeamType == TeamId.Enemy)
			{
				idleAnim = "battle_idle_enemy";
			}

			Animator.Loop = true;
			Animator.CurrentClipName = idleAnim;
			// CurrentAnimationTimeScale was reset to 1 on clip end, so idle normally runs at plain
			// battle speed.
			Animator.TimeScale = TimeScale;

			CurrentAnimationName = "Idle";
		}

		void Play(string clip)
		{
		}

		public void OnInitialized(object sender, MinifigAPController controller)
		{
			// If a clip started before initialization finished, it is left alone rather than
			// replaced by idle.
			if (State != ControllerState.Animating)
				PlayIdleAnimation();
		}

		public void OnRevived(object sender, MinifigAPController controller)
		{
			ActionPhaseManager.Instance.OnBattleSpeedChanged += OnBattleSpeedChanged;
		}

		public void OnKilled(object sender, MinifigAPController controller)
		{
			ActionPhaseManager.Instance.OnBattleSpeedChanged -= OnBattleSpeedChanged;
		}

		public void OnBattleSpeedChanged(object sender, float battleSpeed)
		{
			Animator.TimeScale = TimeScale;
		}

		public bool IsIdleAnimation(string anim)
		{
			return (anim == "battle_idle_player" || anim == "battle_idle_enemy" || anim == "battle_idle_damaged"  || anim == "battle_stunned");
		}

		public bool HasAnimation(string anim)
		{
			return Animator.CurrentClip_Values.ContainsKey(anim);
		}
		public float GetAnimationDuration(string anim)
		{
			return Animator.GetClipLength(Animator.GetClipIndex(anim));
		}
		public float GetCurrentAnimationDuration()
		{
			return Animator.CurrentClipLength;
		}
	}
}
