/*
 * Adds an approach walk to attack abilities. Play lets the base class choose the final animation,
 * then uses its "_in" and "_out" variants whenever the minifig has them. MoveToTargetPosition
 * walks the caster to a point just short of the target and then calls the OnReachedTargetPosition
 * hook, which subclasses override.
 */
using Common;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	[Component("Minifig/Ability/MovementAbilityController", true)]
	public class MovementAbilityController : AttackAbilityController
	{
		public string AttackInAnimation { get; set; } = "battle_attack_in";
		public string AttackOutAnimation { get; set; } = "battle_attack_out";
		public float AttackPositionOffset { get; set; } = 0.33f;

		public override void Play()
		{
			base.Play();

			// For example, a final animation "battle_slash" looks for "battle_slash_in" and
			// "battle_slash_out"; any missing one keeps the property's current value.
			string attackIn = FinalAnimationName + "_in";
			string attackOut = FinalAnimationName + "_out";

			if (CurrentMinifig.AnimationController.HasAnimation(attackIn))
			{
				AttackInAnimation = attackIn;
			}

			if (CurrentMinifig.AnimationController.HasAnimation(attackOut))
			{
				AttackOutAnimation = attackOut;
			}
		}

		protected void MoveToTargetPosition(GameObject target = null)
		{
			if (target == null)
			{
				target = MainTarget.GameObject;
			}

			var diff = (CurrentMinifig.WorldPosition - target.WorldPosition).GetNormalized();
			// A point AttackPositionOffset units from the target toward the caster; with the
			// caster 2 units away along x, it lies 0.33 from the target and 1.67 from the caster.
			var targetPosition = target.WorldPosition + (diff * AttackPositionOffset);

			// The return animation is set in both branches, even when no move happens.
			CurrentMinifig.ReturnAnimation = AttackOutAnimation;
			// Within 0.15 units the caster does not move, OutOfPosition is left unchanged and the
			// hook runs at once.
			if (Vector3.Distance(targetPosition, CurrentMinifig.WorldPosition) > 0.15f)
			{
				MoveMinifig(targetPosition, AttackInAnimation, OnReachedTargetPosition);
				CurrentMinifig.OutOfPosition = true;
			}
			else
			{
				OnReachedTargetPosition();
			}
		}

		protected virtual void OnReachedTargetPosition()
		{

		}

		private void MoveMinifig(Vector3 pos, string anim, System.Action callback)
		{
			var taskCtrls = new List<GameTask>
			{
				new MoveToTargetAndAnimateMinifigTask(CurrentMinifig.GameObject, pos, anim),
				new GenericGameTask(() => callback()),
			};

			GameTaskUtils.RunInSequence(taskCtrls);
		}

		protected virtual void OnReachedOriginalPosition()
		{
			CurrentMinifig.ResetTransform();
		}
	}
}
