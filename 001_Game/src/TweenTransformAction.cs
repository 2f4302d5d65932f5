/*
 * Moves an object from a start pose toward a target pose over a duration that runs faster or
 * slower with the battle speed of ActionPhaseManager. StartTween first finishes any running tween,
 * then stores the poses and callbacks and subscribes to speed changes. OnUpdate advances the tween
 * each frame, and Complete unsubscribes and invokes the completion callback.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A null Translation or Rotation means that part of the transform is left untouched.
	/// </summary>
	public class TweenTransform
	{
		public Vector3? Translation { get; }
		public Quaternion? Rotation { get; }

		public TweenTransform(Vector3 pos) { Translation = pos; }
		public TweenTransform(Quaternion rot) { Rotation = rot; }
		public TweenTransform(Vector3 pos, Quaternion rot) { Translation = pos; Rotation = rot; }
		public TweenTransform(Transform trans) { Translation = trans.Translation; Rotation = trans.Rotation; }
	}

	/// <summary>
	/// Tweens the object's position and rotation over time, following the battle speed.
	/// </summary>
	[Ixtarex.Engine.Component(categoryAndName: "Game/Actions/TweenTransformAction", hidden: false)]
	public class TweenTransformAction : Component
	{
		private float BattleSpeed = 1;

		private TweenTransform StartTransform;
		private TweenTransform TargetTransfrom;
		private float TweenDuration;
		private float TweenTimer;
		private bool Tweening;

		private Action OnTweenComplete;
		private Action<float> OnTweenUpdate;
		private Func<float, float> InterpolationFunction;
		
		public override void OnUpdate()
		{
			if (Tweening)
			{
				// The timer counts down by scaled time; at battle speed 2, a 1-second tween ends
				// after 0.5 seconds of real time.
				TweenTimer -= (World.DeltaTime.Seconds * BattleSpeed);
				if (TweenTimer <= 0)
				{
					TweenTimer = 0;
					Tweening = false;
				}

				// Progress runs from 0 to 1; with duration 2 and 0.5 left, t = 1.5 / 2 = 0.75. A
				// zero duration gives t = 1 on the first update.
				float t = TweenDuration > 0 ? (TweenDuration - TweenTimer) / TweenDuration : 1;

				if (InterpolationFunction != null)
					t = InterpolationFunction(t);

				if (StartTransform.Translation != null && TargetTransfrom.Translation != null)
				{
					GameObject.WorldPosition =
						GameMath.Lerp((Vector3)StartTransform.Translation, (Vector3)TargetTransfrom.Translation, t);
				}

				// A target rotation equal to default(Quaternion) is skipped, so the rotation is
				// kept.
				if (StartTransform.Rotation != null
					&& TargetTransfrom.Rotation != null
					&& TargetTransfrom.Rotation != default(Quaternion))
				{
					GameObject.WorldRotation = 
						Quaternion.Slerp((Quaternion)StartTransform.Rotation, (Quaternion)TargetTransfrom.Rotation, t);
				}

				OnTweenUpdate?.Invoke(t);
				
				// Completion fires only after the final pose is applied and the update callback
				// has seen the last t.
				if (!Tweening)
				{
					Complete();
				}
			}
		}

		public void StartTween(
			TweenTransform startTransform, 
			TweenTransform targetTransform, 
			float duration, Action onComplete, 
			Func<float, float> interpFunc = null,
			Action<float> onUpdate = null)
		{
			// A running tween snaps to its own target and fires its own callback before its fields
			// are overwritten.
			ForceCompleteTween();
			
			// A null start means the tween begins from the object's current world pose.
			StartTransform = startTransform ?? new TweenTransform(GameObject.WorldPosition, GameObject.WorldRotation);
			TargetTransfrom = targetTransform;
			TweenTimer = TweenDuration = duration;
			OnTweenComplete = onComplete;
			OnTweenUpdate = onUpdate;

			var manager = global::Game.ActionPhaseManager.Instance;
			if (manager != null)
			{
				BattleSpeed = manager.BattleSpeed;
				// Subscribed on every start and removed in Complete, which both the natural end
				// and a forced finish go through.
				manager.OnBattleSpeedChanged += OnBattleSpeedChanged;
			}

			InterpolationFunction = interpFunc;
			
			Tweening = true;
		}

		private bool ForceCompleteTween()
		{
			if (Tweening)
			{
				Tweening = false;
				TweenTimer = 0;
				
				// A forced finish sets any non-null target part directly, without the start or
				// default-rotation checks used in OnUpdate.
				if (TargetTransfrom.Translation != null)
					GameObject.WorldPosition = (Vector3)TargetTransfrom.Translation;
				
				if (TargetTransfrom.Rotation != null)
					GameObject.WorldRotation = (Quaternion)TargetTransfrom.Rotation;

				Complete();

				return true;
			}

			return false;
		}

		private void Complete()
		{
			var manager = global::Game.ActionPhaseManager.Instance;
			if (manager != null)
			{
				manager.OnBattleSpeedChanged -= OnBattleSpeedChanged;
			}
			
			OnTweenComplete?.Invoke();
		}

		private void OnBattleSpeedChanged(object sender, float battleSpeed)
		{
			BattleSpeed = battleSpeed;
		}
	}
}
