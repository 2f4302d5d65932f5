/*
 * Works out, before a subclass animates the attack, what the attack will do to its main target:
 * whether the target dodged, the damage and critical flag recorded for it, whether the blow kills,
 * and whether the target is the last of its team in the final wave. Subclasses call base Play and
 * then read these protected fields.
 */
using Common;
using Ixtarex.Engine;

namespace Game
{
	[Component("Minifig/Ability/AttackAbilityController", true)]
	public class AttackAbilityController : ActionPhaseAbilityController
	{
		// Death Blow == On Dying.
		protected string FinalAnimationName = null;
		protected bool Deathblow = false;
		protected bool LastEnemy = false;

		protected bool Critical = false;
		protected bool Missed = false;
		public float Damage = 0;

		public override void Play()
		{
			// Clears the results of any earlier Play first, so a report with no effect entry for
			// the main target leaves zero damage and no flags.
			this.Reset();
			Missed = Report.GetTargetReport()?.HitState == HitStateType.Dodged;

			AbilityEffectReport effect = null;
			Report.Effects.TryGetValue(MainTarget, out effect);

			Damage = effect?.Damage ?? 0;
			Critical = effect?.HitState == HitStateType.Critical;

			FinalAnimationName = MainAnimationName;

			var newHealth = MainTarget.HP - Damage;
			// For example, HP 30 and Damage 30 give 0, which counts as a deathblow unless the
			// target holds Deathproof or a ReviveToken.
			if (newHealth <= 0 && !MainTarget.EffectsManager.HasStatusEffect(Game.StatusEffectType.Deathproof) && !MainTarget.EffectsManager.HasStatusEffect(Game.StatusEffectType.ReviveToken))
			{
				Deathblow = true;

				if (!string.IsNullOrEmpty(AlternateAnimationName))
				{
					FinalAnimationName = AlternateAnimationName;
				}
			}

			LastEnemy = ActionPhaseManager.Instance.WaveManager.IsFinalWave && ActionPhaseManager.Instance.GetTeammates(MainTarget.TeamType).Count == 1;
		}

		private void Reset()
		{
			FinalAnimationName = null;
			Deathblow = false;
			LastEnemy = false;
			Critical = false;
			Missed = false;
			this.Damage = 0;
		}
	}
}
