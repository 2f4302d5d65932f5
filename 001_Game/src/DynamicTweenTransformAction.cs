/*
 * Moves and turns its own GameObject from a start pose toward another object's world pose over a
 * set duration, with time scaled by the battle speed. StartTween sets the state and OnUpdate
 * advances it each frame. A tween ends either naturally or because a new StartTween forces it to
 * finish. Either way TargetObject is cleared and the completion callback runs once. The target
 * pose is read again on every access, so a target that moves is followed.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	[Component("Game/Actions/DynamicTweenTransformAction", false)]
	public class DynamicTweenTransformAction : Component
	{
		private TweenTransform StartTransform;
		private GameObject TargetObject;
		private float TweenDuration;
		private float TweenTimer;
		private bool Tweening;
		private Action OnTweenComplete;
		private Func<float, float> InterpolationFunction;

		// The target's world transform, with its pitch turned back by 90 degrees
		private TweenTransform TargetTransform
		{
			get
			{
				// Sampled fresh on each access, so every frame blends toward where the target is
				// now.
				Transform targetWorld = TargetObject.WorldTransform;
				Vector3 euler = targetWorld.Rotation.ToEulerDeg();
				targetWorld.Rotation = Quaternion.FromEulerDeg(new Vector3(euler.X - 90.0f, euler.Y, euler.Z));
				return new TweenTransform(targetWorld);
			}
		}

		public bool GetTweening()
		{
			return Tweening;
		}

		public override void OnUpdate()
		{
			if (Tweening)
			{
				float speed = 1.0f;
				if (ActionPhaseManager.Instance != null)
				{
					speed = ActionPhaseManager.Instance.BattleSpeed;
				}

				// The timer counts down in scaled time. At BattleSpeed 2, a 1-second tween ends
				// after 0.5 real seconds.
				TweenTimer -= World.DeltaTime.Seconds * speed;
				if (TweenTimer <= 0.0f)
				{
					TweenTimer = 0.0f;
					Tweening = false;
				}

				// t rises from 0 to 1. With duration 2 and timer 0.5, t is (2 - 0.5) / 2 = 0.75. A
				// duration of zero or less gives t = 1, so the object lands on the target in one
				// frame.
				float t = TweenDuration > 0.0f ? (TweenDuration - TweenTimer) / TweenDuration : 1.0f;
				if (InterpolationFunction != null)
					t = InterpolationFunction(t);

				if (StartTransform.Translation.HasValue && TargetTransform.Translation.HasValue)
				{
					GameObject.WorldPosition = GameMath.Lerp(StartTransform.Translation.Value, TargetTransform.Translation.Value, t);
				}

				if (StartTransform.Rotation.HasValue && TargetTransform.Rotation.HasValue)
				{
					GameObject.WorldRotation = Quaternion.Slerp(StartTransform.Rotation.Value, TargetTransform.Rotation.Value, t);
				}

				// TargetObject is cleared before the callback runs. A callback that calls
				// StartTween therefore finds no tween running.
				if (!Tweening)
				{
					TargetObject = null;
					OnTweenComplete?.Invoke();
				}
			}
		}

		public void StartTween(TweenTransform startTransform, GameObject targetObj, float duration, Action onComplete, Func<float, float> interpFunc = null)
		{
			// A tween still running is finished first. The object snaps to the old target and the
			// old callback fires before any new field is set.
			ForceCompleteTween();

			// A null start transform means the tween begins from the object's current position and
			// rotation.
			StartTransform = startTransform ?? new TweenTransform(GameObject.WorldPosition, GameObject.WorldRotation);
			TargetObject = targetObj;
			TweenTimer = TweenDuration = duration;
			OnTweenComplete = onComplete;
			InterpolationFunction = interpFunc;
			Tweening = true;
		}

		private bool ForceCompleteTween()
		{
			if (Tweening)
			{
				Tweening = false;
				TweenTimer = 0.0f;

				if (TargetTransform.Translation.HasValue)
					GameObject.WorldPosition = TargetTransform.Translation.Value;
				if (TargetTransform.Rotation.HasValue)
					GameObject.WorldRotation = TargetTransform.Rotation.Value;

				TargetObject = null;
				OnTweenComplete?.Invoke();
				return true;
			}

			return false;
		}
	}
}
