/*
 * Holds the combat math for abilities. Attack and damage are percentages of the attacker's Attack,
 * and damage is then reduced by the defender's Defence; heal is a percentage of the healer's max
 * HP. The class also rolls hit outcomes (miss, dodge, critical) and status-effect application.
 * Dodge and critical chances are clamped to 0–100 and read their tuning from settings components
 * found among the world's active components. CalculateHitState consumes the one-shot Clumsy, Dodgy
 * and Prepared effects on the controllers, so calling it changes their state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Common;

namespace Game
{
	public class AbilityProcessor
	{
		/// <summary>
		/// Both settings properties return the first active component, or null when none is active.
		/// The dodge and critical chance paths in CalculateHitState read them, so those paths need
		/// the components to be active.
		/// </summary>
		private static CriticalHitSettingsComponent? CriticalHitSettings => GameApplication.Instance.World.EnumerateActiveComponents<CriticalHitSettingsComponent>().FirstOrDefault();
		private static DodgeSettingsComponent? DodgeSettings => GameApplication.Instance.World.EnumerateActiveComponents<DodgeSettingsComponent>().FirstOrDefault();

		/// <summary>
		/// Upper bound on the share of attack that Defence can remove. The mitigation formula
		/// approaches this value as defence grows relative to attack.
		/// </summary>
		private const float MaxDamageMitigation = 0.8f;
		private const float RandomizingWindowSize = 5.0f;

		#region Public Methods
		public static double CalculateAbsoluteAttack(IEnumerable<AbilityEffect> effects, MinifigAttributes attributes)
		{
			var damageEffect = effects.OfType<DamageAbilityEffect>().FirstOrDefault();
			// Only the first DamageAbilityEffect counts, and the value is not reduced by any
			// defence. For example, Percent 150 with Attack 200 gives 300; with no damage effect
			// the result is 0.
			return damageEffect != null ? CalculateAttack(damageEffect.Percent, attributes[MinifigAttributeId.Attack]) : 0.0;
		}

		public static double CalculateHeal(HealAbilityEffect ability, MinifigAttributes healerAttributes,
			MinifigAttributes targetAttributes)
		{
			/// <summary>
			/// heal amount = healer's max HP * ability's percent
			/// </summary>
			var healerMaxHP = healerAttributes[MinifigAttributeId.MaxHP];
			// Percent is on a 0–100 scale, so a max HP of 1000 with Percent 20 heals 200.
			var healAmount = healerMaxHP * (ability.Percent / 100);

			return healAmount;
		}

		public static double CalculateDamage(DamageAbilityEffect damageEffect, MinifigAttributes attackerAttributes, MinifigGrowth attackerGrowth,
			MinifigAttributes defenderAttributes, MinifigGrowth defenderGrowth)
		{
			// Delegates to the percent overload using the attacker's Attack, so the result is
			// already reduced by the defender's Defence.
			return CalculateDamage(damageEffect.Percent, attackerAttributes[MinifigAttributeId.Attack], defenderAttributes);
		}

		public static double CalculateDamage(double percent, double assailantAttack, MinifigAttributes defenderAttributes)
		{
			return CalculateAbsoluteDamage(percent, assailantAttack, defenderAttributes);
		}

		public static HitStateType CalculateHitState(MinifigAPController attacker, MinifigAPController defender)
		{
			MinifigAttributes assailantAttributes = attacker.Attributes;
			MinifigAttributes defenderAttributes = defender.Attributes;
			// Positive when the attacker is the higher level.
			int levelDelta = attacker.Data.Growth.Level - defender.Data.Growth.Level;
			// A Clumsy attacker always misses and loses the effect. This check runs before any
			// roll, so it wins over every other outcome.
			if (attacker.EffectsManager.HasActiveEffect(AbilityEffectModifier.Clumsy))
			{
				attacker.EffectsManager.RemoveStatusEffectWithActiveEffect(AbilityEffectModifier.Clumsy);
				return HitStateType.Miss;
			}

			// A Dodgy defender dodges this one attack and loses the effect. The check only runs if
			// the attacker was not Clumsy.
			if (defender.EffectsManager.HasActiveEffect(AbilityEffectModifier.Dodgy))
			{
				defender.EffectsManager.RemoveStatusEffectWithActiveEffect(AbilityEffectModifier.Dodgy);
				return HitStateType.Dodged;
			}

			// A stunned defender never dodges by chance. A successful random dodge returns before
			// the Vulnerability and Prepared checks, so a Prepared attacker keeps its effect after
			// a dodged attack. Vulnerability forces a critical without being removed.
			if (!defender.EffectsManager.HasActiveEffect(AbilityEffectModifier.Stun) &&
				NextRandomDouble(100) < CalculateDodgeChance(assailantAttributes[MinifigAttributeId.Accuracy], defenderAttributes[MinifigAttributeId.DodgeChance], levelDelta))
			{
				return HitStateType.Dodged; // Attack dodged
			}
			else if (defender.EffectsManager.HasActiveEffect(AbilityEffectModifier.Vulnerability))
				return HitStateType.Critical;
			else if (attacker.EffectsManager.HasActiveEffect(AbilityEffectModifier.Prepared))
			{
				// Prepared is consumed only when it actually turns this hit into a critical.
				attacker.EffectsManager.RemoveStatusEffectWithActiveEffect(AbilityEffectModifier.Prepared);
				return HitStateType.Critical;
			}
			else
			{
				var criticalChance = CalculateCriticalChance(assailantAttributes[MinifigAttributeId.PhysicalCriticalChance],
					defenderAttributes[MinifigAttributeId.PhysicalCriticalAvoidance], levelDelta, CriticalHitSettings.PhysicalParams);

				if (NextRandomDouble(100) < criticalChance)
				{
					return HitStateType.Critical; // Critical hit
				}
			}
			return HitStateType.None; // No special state
		}

		public static StatusApplyType TryApplyNegativeEffect(int levelDelta, MinifigAPController attacker,
			MinifigAPController defender, double chance)
		{
			// A zero chance returns at once, with no random roll and no statistics recorded.
			if (chance == 0.0)
			{
				return StatusApplyType.Failed;
			}

			var effecterSkill = attacker.Attributes[MinifigAttributeId.Skill] / 1000.0;
			var hitterGrit = defender.Attributes[MinifigAttributeId.Grit] / 1000.0;
			var levelAdvantage = (15.0f * levelDelta) / 1000.0f;

			// Max(0, …) means the modifier can only lower the chance; a skill advantage never
			// raises it above the base chance. For example, Grit 300, Skill 100 and level delta 2
			// give (0.3 − 0.1 + 0.03) × 100 = 23 points.
			var effectModifier = Math.Max(0.0, hitterGrit - effecterSkill + levelAdvantage) * 100.0;

			var modifiedChance = chance - effectModifier;

			// Use the Random instance of the ActionPhaseDataManager class. 
			FastRandom random = ActionPhaseDataManager.Instance.Random;

			double r = random.NextDouble() * 100;

			StatusApplyType result = StatusApplyType.Failed;
			// Continuing the example with chance 50: the modified chance is 27. A roll below 27
			// applies the effect, a roll from 27 up to 50 counts as resisted, and anything else
			// fails.
			if (r < modifiedChance)
				result = StatusApplyType.Applied;
			else if (r < chance)
				result = StatusApplyType.Resisted;

			// An Applied result is counted for the attacker; every other outcome is counted for
			// the defender.
			if(result == StatusApplyType.Applied)
				BattleStatisticsManager.Instance.RegisterAppliedEffect(attacker);
			else
				BattleStatisticsManager.Instance.RegisterResistedEffect(defender);

			return result;
		}

		#endregion

		#region Private Helpers

		/// <summary>
		/// Chance is on a 0–100 scale. The roll is drawn from the shared random before the sandbox
		/// and cheat flags are checked. Either flag forces success, but the random sequence still
		/// advances as it would without the flags.
		/// </summary>
		public static bool TryApplyEffect(double chance)
		{
			// Use the Random instance of the ActionPhaseDataManager class. 
			FastRandom random = ActionPhaseDataManager.Instance.Random;

			double r = random.NextDouble() * 100;
			if (r < chance || (SandboxBootstrapper.GuaranteeEffects || ActionPhaseManager.CheatGuaranteeStatusEffects))
				return true;

			return false;
		}

		private static double CalculateCriticalChance(double attackerCriticalChance, double defenderCriticalAvoidance, double levelDelta, CriticalHitParams criticalHitParams)
		{
			// Example: crit chance 40 with divisor 2, level delta 1 with multiplier 3, mode
			// modifier 0, and avoidance 5 give 20 + 3 + 0 − 5 = 18%.
			var critChance = attackerCriticalChance / criticalHitParams.CriticalChanceDivisor +
				levelDelta * criticalHitParams.LevelDeltaMultiplier + criticalHitParams.ModeModifier - defenderCriticalAvoidance;

			return MathUtils.Clamp(critChance, 0.0, 100.0);
		}

		/// <summary>
		/// CriticalDamage is a percentage bonus, so a value of 50 multiplies the damage by 1.5.
		/// </summary>
		public static double ApplyCriticalDamage(double absoluteDamage, MinifigAttributes attackerAttributes) => absoluteDamage * (attackerAttributes[MinifigAttributeId.CriticalDamage] * 1e-2 + 1.0);

		private static double CalculateDodgeChance(double attackerAccuracy, double defenderDodgeChance, double levelDelta)
		{
			// A higher-level attacker lowers the defender's dodge chance. Example: dodge 30,
			// accuracy 10, level delta 2 with multiplier 2, and mode modifier 0 give 30 − 10 − 4 =
			// 16%.
			var dodgeChance = defenderDodgeChance - attackerAccuracy - levelDelta * DodgeSettings.LevelDeltaMultiplier + DodgeSettings.ModeModifier;

			return MathUtils.Clamp(dodgeChance, 0.0, 100.0);
		}

		private static double CalculateReducedAttack(double attack, double defence)
		{
			// Non-positive attack returns 0, which also avoids dividing by zero in the next line.
			if (attack <= 0)
				return 0.0;

			var defenceRatio = defence / attack;
			// The formula reduces to 0.8 × defence / (attack + defence). For example, attack 100
			// with defence 100 gives a mitigation of 0.4 and a result of 60; zero defence removes
			// nothing.
			var mitigationPercentage = MaxDamageMitigation * (1 - Math.Abs(1 / (defenceRatio + 1)));

			return attack * (1 - mitigationPercentage);
		}

		private static double RandomizeValue(double value)
		{
			var offsetPercentage = ((ActionPhaseDataManager.Instance.Random.NextInt() % RandomizingWindowSize * 2f + 1f) - RandomizingWindowSize) / 100f;

			return Math.Max(0, value + offsetPercentage);
		}

		private static double CalculateAbsoluteDamage(double percent, double assailantAttack, MinifigAttributes defenderAttributes)
		{
			double absoluteDamage = CalculateAttack(percent, assailantAttack);
			double reducedDamage = CalculateReducedAttack(absoluteDamage, defenderAttributes[MinifigAttributeId.Defence]);

			return reducedDamage;
		}

		private static double CalculateAttack(double percent, double assailantAttack)
		{
			// Percent is on a 0–100 scale, so Attack 200 at 50 gives 100.
			double absoluteDamage = assailantAttack * (percent / 100f);

			return absoluteDamage;
		}

		private static double NextRandomDouble(double max)
		{
			// Each call creates a new FastRandom instead of using ActionPhaseDataManager's shared
			// one, so hit-state rolls do not advance the shared sequence.
			var random = new FastRandom();
			return random.NextDouble() * max;
		}
		#endregion
	}
}
