/*
 * Runs one follow-up action inside a turn. The stored ability runs against a fixed target, and
 * filtered modifiers are removed from its report. Subclasses then play the animation and finish
 * once the animator reports that this attacker's attack is complete. OnRun must run before
 * PlaySequence so that a report exists to animate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game.Components.UI;

namespace Game
{
	public class ActionPhaseSubTurn : ActionPhaseTurnBase
	{
		//Properties.
		protected AbilityComponent mAbility;
		public MinifigAPController Target;
		public List<MinifigAPController> Allies;
		public List<MinifigAPController> Enemies;
		public virtual AbilityEffectModifier SubTurnType { get; protected set; }

		/// <summary>
		/// Each subclass overrides this. OnRun removes every listed modifier from every minifig's
		/// entry in the report.
		/// </summary>
		public virtual IReadOnlyList<AbilityEffectModifier> FilteredEffects { get; protected set; }

		//Constructors.
		public ActionPhaseSubTurn(MinifigAPController user, MinifigAPController target, List<MinifigAPController> allies, List<MinifigAPController> enemies, AbilityComponent ability, ActionPhaseAbilityAnimator actionPhaseAttackSequencer)
		{
			mAbility = ability;
			mAttacker = user;
			Target = target;
			Allies = allies;
			Enemies = enemies;

			mActionPhaseAttackSequencer = actionPhaseAttackSequencer;
		}

		//Functions.
		protected override void OnRun()
		{
			AbilityScriptResult result = mAbility.AbilityScript.UseAbility(mAttacker, Target, Allies, Enemies, AbilityTrigger.OnAbilityUsed);
			mAbilityReport = result.CalculateReport();

			ActionPhaseTurn currentTurn = ActionPhaseManager.Instance.CurrentTurn;
			// With no current turn, the report stays unfiltered and the turn's SubTurnType is left
			// unchanged.
			if (currentTurn == null) return;

			currentTurn.SubTurnType = SubTurnType;
			foreach (KeyValuePair<MinifigAPController, AbilityEffectReport> row in mAbilityReport.Effects)
			{
				row.Value.Modifiers.RemoveAll(e => FilteredEffects.Contains(e));
			}
		}

		protected virtual void PlaySequence()
		{
			mActionPhaseAttackSequencer.PlayAnimationSequence(mAbility, mAbilityReport);


			mActionPhaseAttackSequencer.AttackComplete += new EventHandler<MinifigAPController>(this.OnAttackComplete);
		}

		/// <summary>
		/// The animator raises this event for any minifig, so only this sub-turn's own attacker
		/// ends it. The handler is detached before CompleteTurn runs.
		/// </summary>
		private void OnAttackComplete(object sender, MinifigAPController user)
		{
			if (mAttacker == user)
			{
				mActionPhaseAttackSequencer.AttackComplete -= new EventHandler<MinifigAPController>(this.OnAttackComplete);
				CompleteTurn();
			}
		}

		protected Vector2 GetScreenPosition(GameObject obj, Vector3 offset = new Vector3())
		{
			// Screen size is divided by the UI root scale so the point is in UI units. For
			// example, a 1920x1080 screen at scale 2 gives 960x540.
			Vector2 screenSize = obj.World.GetScreenSize() / new Vector2(UIRootNode.Instance.Scale.X, UIRootNode.Instance.Scale.Y);
			return obj.World.MainCamera.WorldToScreen(obj.WorldPosition + offset, screenSize);
		}

		protected override void CompleteTurn()
		{
			base.CompleteTurn();
			Finish();
		}
	}
}
