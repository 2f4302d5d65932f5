/*
 * Defines the effects an ability can carry and how each one fills in an AbilityEffectReport for a
 * user and a target minifig. AbilityEffectsInfo groups the effects of one rank with the level that
 * unlocks it. Each effect's CalculateReport rolls any chance or hit through AbilityProcessor, then
 * writes damage, heal, status, stat modifiers, taunt or a resisted flag into the report and tags
 * it in Modifiers. Damage effects reuse a HitState already on the report, so effects written to
 * the same report share one hit roll. Combine merges two effects of the same kind by summing their
 * numbers into a new instance.
 */
using System;
using System.Linq;

namespace Game
{
    public class AbilityEffectsInfo
    {
        public AbilityEffect[] AbilityEffects { get; }
        public int RequiredLevel { get; }

        public AbilityEffectsInfo(AbilityEffect[] abilityEffects, int requiredLevel)
        {
            // Rejects an empty list, so a constructed rank carries at least one effect.
            if (!abilityEffects.Any())
            {
                throw new ArgumentException("'abilityEffects' are empty!");
            }
            AbilityEffects = abilityEffects ?? throw new NullReferenceException("'abilityEffects' cannot be null!");
            RequiredLevel = requiredLevel;
        }
    }

    public abstract class AbilityEffect
    {
        public AbilityTargetType Target;

        public abstract AbilityEffect Combine(AbilityEffect other);
        public abstract void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report);
    }

    public class StatusEffect : AbilityEffect
    {
        public double Chance { get; }
        public double Duration { get; }

        public StatusEffectType Effect { get; }

        public StatusEffect(StatusEffectType effect, double chance, double duration)
        {
            Effect = effect;
            Chance = chance;
            Duration = duration;
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            var userAttributes = userController.Attributes;
            var userGrowth = userController.Growth;
            var targetAttributes = targetController.Attributes;
            var targetGrowth = targetController.Growth;

            // Looks up the shared definition of this status by its type. Its Alignment chooses
            // between the resistible roll for negative statuses and a plain chance roll for all
            // others.
            var status = StatusEffectManager.Instance.Effects[Effect];
            var applied = false;
            if (status.Alignment == StatusEffectAlignmentType.Negative)
            {
                // The level gap is target minus user, e.g. a level 12 target against a level 10
                // user passes 2. Only Applied adds the status and only Resisted sets
                // ResistedEffect; any other outcome leaves the report untouched.
                var status_applied = AbilityProcessor.TryApplyNegativeEffect(targetGrowth.Level - userGrowth.Level, userController, targetController, Chance);
                if (status_applied == StatusApplyType.Applied)
                {
                    applied = true;
                }
                else if (status_applied == StatusApplyType.Resisted)
                {
                    report.ResistedEffect = true;
                }
            }
            else
            {
                if (AbilityProcessor.TryApplyEffect(Chance))
                {
                    applied = true;
                }
            }
            if (applied)
            {
                // Duration is truncated toward zero, so 2.9 becomes 2.
                report.AddStatusEffect(status, (int)Duration);
            }
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Status effects are never merged; calling Combine on one throws.
            throw new System.NotSupportedException();
        }
    }

    public class DamageAbilityEffect : AbilityEffect
    {
        public double Percent { get; }

        public DamageAbilityEffect(double percent)
        {
            Percent = percent;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Adds the two percents; if other is not a damage effect the nullable sum is null and
            // the result is 0. The new instance takes this effect's runtime type. For example, a
            // DamageSelfAbilityEffect at 30 combined with any damage effect at 20 yields
            // DamageSelfAbilityEffect(50).
            double percent = (this.Percent + (other as DamageAbilityEffect)?.Percent) ?? 0;
            if (this is DamageSelfAbilityEffect) return new DamageSelfAbilityEffect(percent);
            if (this is DamageLiteralAbilityEffect) return new DamageLiteralAbilityEffect(percent);
            if (this is DamageSelfLiteralAbilityEffect) return new DamageSelfLiteralAbilityEffect(percent);
            if (this is DamageNonLetalAbillityEffect) return new DamageNonLetalAbillityEffect(percent);
            return new DamageAbilityEffect(percent);
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            var userAttributes = userController.Attributes;
            var userGrowth = userController.Growth;
            var targetAttributes = targetController.Attributes;
            var targetGrowth = targetController.Growth;

            // A zero or negative percent returns before touching the report, including its
            // HitState.
            if (Percent <= 0)
                return;

            var hitState = report.HitState;
            // A hit state already on the report is reused, so a second damage effect in the same
            // report cannot roll differently.
            if (hitState == HitStateType.Uncalculated)
            {
                hitState = AbilityProcessor.CalculateHitState(userController, targetController);
            }
            // Miss and Dodged write no damage, but the rolled state is still stored below.
            if (hitState != HitStateType.Dodged && hitState != HitStateType.Miss)
            {
                var damage = AbilityProcessor.CalculateDamage(this, userAttributes, userGrowth, targetAttributes, targetGrowth);
                if (hitState == HitStateType.Critical)
                {
                    damage = AbilityProcessor.ApplyCriticalDamage(damage, userAttributes);
                }
                report.Modifiers.Add(AbilityEffectModifier.Damage);
                // The cast truncates, so 12.8 gives 12. The value is assigned, replacing damage
                // written by an earlier effect on the same report.
                report.Damage = (int)damage;
            }
            report.HitState = hitState;
        }
    }

    public class DamageSelfAbilityEffect : DamageAbilityEffect
    {
        public DamageSelfAbilityEffect(double percent) : base(percent)
        {

        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            var userAttributes = userController.Attributes;
            var userGrowth = userController.Growth;
            var targetAttributes = targetController.Attributes;
            var targetGrowth = targetController.Growth;

            if (Percent <= 0)
                return;

            // Self damage skips the hit roll and records HitState None, overwriting any state an
            // earlier effect stored.
            var hitState = HitStateType.None;

            var damage = AbilityProcessor.CalculateDamage(this, userAttributes, userGrowth, targetAttributes, targetGrowth);

            // Tagged DamageSelf instead of Damage, so the report marks it apart from damage to the
            // target.
            report.Modifiers.Add(AbilityEffectModifier.DamageSelf);
            report.Damage = (int)damage;
            report.HitState = hitState;
        }
    }

    public class DamageLiteralAbilityEffect : DamageAbilityEffect
    {
        public DamageLiteralAbilityEffect(double percent) : base(percent)
        {

        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (Percent <= 0)
                return;

            var hitState = report.HitState;
            if (hitState == HitStateType.Uncalculated)
            {
                hitState = AbilityProcessor.CalculateHitState(userController, targetController);
            }

            // Flat damage cannot crit, so a critical roll is downgraded to None; Miss and Dodged
            // are kept as rolled.
            if (hitState == HitStateType.Critical)
                hitState = HitStateType.None;

            // Percent is used as the amount itself. It is written for every hit state, Miss and
            // Dodged included.
            double damage = Percent;

            report.Modifiers.Add(AbilityEffectModifier.Damage);
            report.Damage = (int)damage;
            report.HitState = hitState;
        }
    }

    
    public class DamageSelfLiteralAbilityEffect : DamageAbilityEffect
    {
        public DamageSelfLiteralAbilityEffect(double percent) : base(percent)
        {

        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            var userAttributes = userController.Attributes;
            var userGrowth = userController.Growth;
            var targetAttributes = targetController.Attributes;
            var targetGrowth = targetController.Growth;

            if (Percent <= 0)
                return;

            var hitState = HitStateType.None;

            // Flat amount with no hit roll: Percent 15 records Damage 15 with HitState None.
            double damage = Percent;

            report.Modifiers.Add(AbilityEffectModifier.DamageSelf);
            report.Damage = (int)damage;
            report.HitState = hitState;
        }
    }

    public class DamageNonLetalAbillityEffect : DamageAbilityEffect
    {
        public DamageNonLetalAbillityEffect(double percent) : base(percent)
        {

        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            var userAttributes = userController.Attributes;
            var userGrowth = userController.Growth;
            var targetAttributes = targetController.Attributes;
            var targetGrowth = targetController.Growth;

            if (Percent <= 0)
                return;

            var hitState = report.HitState;
            if (hitState == HitStateType.Uncalculated)
            {
                hitState = AbilityProcessor.CalculateHitState(userController, targetController);
            }
            if (hitState != HitStateType.Dodged && hitState != HitStateType.Miss)
            {
                var damage = AbilityProcessor.CalculateDamage(this, userAttributes, userGrowth, targetAttributes, targetGrowth);
                if (hitState == HitStateType.Critical)
                {
                    damage = AbilityProcessor.ApplyCriticalDamage(damage, userAttributes);
                }
                report.Modifiers.Add(AbilityEffectModifier.Damage);
                // Caps damage at the target's HP minus one, so 80 against 50 HP records 49.
                // Convert.ToInt32 rounds to nearest with ties to even, unlike the truncating casts
                // in the other damage effects.
                report.Damage = Convert.ToInt32(Math.Min(damage, targetController.HP - 1));
            }
            report.HitState = hitState;
        }
    }

    public class HealAbilityEffect : AbilityEffect
    {
        public double Percent { get; }

        public HealAbilityEffect(double percent)
        {
            Percent = percent;
        }

        public override  AbilityEffect Combine(AbilityEffect other)
        {
            // Same summing rule as damage: a mismatched type gives 0, and a
            // HealPercentageAbilityEffect stays one after combining.
            double percent = (this.Percent + (other as HealAbilityEffect)?.Percent) ?? 0;
            if (this is HealPercentageAbilityEffect) return new HealPercentageAbilityEffect(percent);
            return new HealAbilityEffect(percent);
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            var userAttributes = userController.Attributes;
            var targetAttributes = targetController.Attributes;
            if (Percent <= 0)
                return;

            report.Modifiers.Add(AbilityEffectModifier.Heal);
            // Heal accumulates with +=, so several heal effects on one report add up, whereas
            // Damage is overwritten.
            report.Heal += (int)AbilityProcessor.CalculateHeal(this, userAttributes, targetAttributes);
        }
    }


    public class HealLiteralAbilityEffect : AbilityEffect
    {
        public double Value { get; }

        public HealLiteralAbilityEffect(double value)
        {
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Sums the two values; an other that is not a literal heal yields 0.
            return new HealLiteralAbilityEffect((this.Value + (other as HealLiteralAbilityEffect)?.Value) ?? 0);
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            // Has no zero check, unlike the percent heals: any Value is tagged and added,
            // truncated toward zero.
            report.Modifiers.Add(AbilityEffectModifier.HealLiteral);
            report.Heal += (int)Value;
        }
    }

    public class HealPercentageAbilityEffect : HealAbilityEffect
    {
        public HealPercentageAbilityEffect(double percent) : base(percent)
        {
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            var targetAttributes = targetController.Attributes;
            if (Percent <= 0)
                return;
            report.Modifiers.Add(AbilityEffectModifier.Heal);
            // Scales with the target's own MaxHP rather than the user's attributes. MaxHP 250 at
            // Percent 15 gives 37.5, which Convert.ToInt32 rounds to the even 38.
            report.Heal += Convert.ToInt32(targetAttributes[MinifigAttributeId.MaxHP] * Percent / 100);
        }
    }

    public class StatUpAbilityEffect : AbilityEffect
    {
        public MinifigAttributeId ModifiedStat { get; }
        public int Duration { get; }
        public float Percent { get; }
        public float Chance { get; }

        public StatUpAbilityEffect(double duration, double chance, double percent, string attribute)
        {
            // Enum.Parse matches the attribute name case-sensitively and throws ArgumentException
            // for a name that is not a MinifigAttributeId.
            ModifiedStat = (MinifigAttributeId)Enum.Parse(typeof(MinifigAttributeId), attribute);
            Percent = (float)percent;
            // Duration is truncated to whole units, so 2.9 becomes 2.
            Duration = (int)duration;
            Chance = (float)chance;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Sums duration, chance and percent and takes the stat from other, so other must be a
            // StatUpAbilityEffect or reading its ModifiedStat throws. The stat is turned back into
            // its name for the constructor to parse again.
            return new StatUpAbilityEffect(
                ((this.Duration + (other as StatUpAbilityEffect)?.Duration) ?? 0),
                ((this.Chance + (other as StatUpAbilityEffect)?.Chance) ?? 0),
                ((this.Percent + (other as StatUpAbilityEffect)?.Percent) ?? 0),
                (other as StatUpAbilityEffect).ModifiedStat.ToString()
            );
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            // A positive effect uses the plain chance roll with no resistance. The modifier is
            // appended to ModifiedStats, so several can stack in one report.
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.StatUp);
                report.ModifiedStats.Add (new StatModifier(Duration, Percent, ModifiedStat, AbilityEffectModifier.StatUp));
            }
        }
    }

    public class StatDownAbilityEffect : AbilityEffect
    {
        public MinifigAttributeId ModifiedStat { get; }
        public int Duration { get; }
        public float Percent { get; }
        public float Chance { get; }

        public StatDownAbilityEffect(double duration, double chance, double percent, string attribute)
        {
            ModifiedStat = (MinifigAttributeId)Enum.Parse(typeof(MinifigAttributeId), attribute);
            Percent = (float)percent;
            Duration = (int)duration;
            Chance = (float)chance;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            return new StatDownAbilityEffect(
              ((this.Duration + (other as StatDownAbilityEffect)?.Duration) ?? 0),
              ((this.Chance + (other as StatDownAbilityEffect)?.Chance) ?? 0),
              ((this.Percent + (other as StatDownAbilityEffect)?.Percent) ?? 0),
              (other as StatDownAbilityEffect).ModifiedStat.ToString()
            );
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            var userAttributes = userController.Attributes;
            var userGrowth = userController.Growth;
            var targetAttributes = targetController.Attributes;
            var targetGrowth = targetController.Growth;

            // Stat reductions use the same resistible roll as negative statuses, passing target
            // level minus user level. Only Resisted sets ResistedEffect.
            var status_applied = AbilityProcessor.TryApplyNegativeEffect(targetGrowth.Level - userGrowth.Level, userController, targetController, Chance);
            if (status_applied == StatusApplyType.Applied)
            {
                report.Modifiers.Add(AbilityEffectModifier.StatDown);
                report.ModifiedStats.Add (new StatModifier(Duration, Percent, ModifiedStat, AbilityEffectModifier.StatDown));
            }
            else if (status_applied == StatusApplyType.Resisted)
            {
                report.ResistedEffect = true;
            }
        }
    }

    public class StatUpLiteralAbilityEffect : AbilityEffect
    {
        public MinifigAttributeId ModifiedStat { get; }
        public int Duration { get; }
        public float Percent { get; }
        public float Chance { get; }

        public StatUpLiteralAbilityEffect(double duration, double chance, double percent, string attribute)
        {
            ModifiedStat = (MinifigAttributeId)Enum.Parse(typeof(MinifigAttributeId), attribute);
            Percent = (float)percent;
            Duration = (int)duration;
            Chance = (float)chance;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Same merge rule as StatUpAbilityEffect: both inputs must be literal stat-ups, and
            // the stat comes from other.
            return new StatUpLiteralAbilityEffect(
                ((this.Duration + (other as StatUpLiteralAbilityEffect)?.Duration) ?? 0),
                ((this.Chance + (other as StatUpLiteralAbilityEffect)?.Chance) ?? 0),
                ((this.Percent + (other as StatUpLiteralAbilityEffect)?.Percent) ?? 0),
                (other as StatUpLiteralAbilityEffect).ModifiedStat.ToString()
            );
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                // Differs from StatUpAbilityEffect only in the StatUpLiteral tag, on both the
                // Modifiers entry and the StatModifier.
                report.Modifiers.Add(AbilityEffectModifier.StatUpLiteral);
                report.ModifiedStats.Add(new StatModifier(Duration, Percent, ModifiedStat, AbilityEffectModifier.StatUpLiteral));
            }
        }
    }

    public class StatDownLiteralAbilityEffect : AbilityEffect
    {
        public MinifigAttributeId ModifiedStat { get; }
        public int Duration { get; }
        public float Percent { get; }
        public float Chance { get; }

        public StatDownLiteralAbilityEffect(double duration, double chance, double percent, string attribute)
        {
            ModifiedStat = (MinifigAttributeId)Enum.Parse(typeof(MinifigAttributeId), attribute);
            Percent = (float)percent;
            Duration = (int)duration;
            Chance = (float)chance;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Same merge rule as StatDownAbilityEffect, requiring other to be a
            // StatDownLiteralAbilityEffect.
            return new StatDownLiteralAbilityEffect(
              ((this.Duration + (other as StatDownLiteralAbilityEffect)?.Duration) ?? 0),
              ((this.Chance + (other as StatDownLiteralAbilityEffect)?.Chance) ?? 0),
              ((this.Percent + (other as StatDownLiteralAbilityEffect)?.Percent) ?? 0),
              (other as StatDownLiteralAbilityEffect).ModifiedStat.ToString()
            );
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            var userAttributes = userController.Attributes;
            var userGrowth = userController.Growth;
            var targetAttributes = targetController.Attributes;
            var targetGrowth = targetController.Growth;

            var status_applied = AbilityProcessor.TryApplyNegativeEffect(targetGrowth.Level - userGrowth.Level, userController, targetController, Chance);
            if (status_applied == StatusApplyType.Applied)
            {
                // Same resistible roll as StatDownAbilityEffect; only the StatDownLiteral tag
                // differs.
                report.Modifiers.Add(AbilityEffectModifier.StatDownLiteral);
                report.ModifiedStats.Add(new StatModifier(Duration, Percent, ModifiedStat, AbilityEffectModifier.StatDownLiteral));
            }
            else if (status_applied == StatusApplyType.Resisted)
            {
                report.ResistedEffect = true;
            }
        }
    }

    public class TauntAbilityEffect : AbilityEffect
    {
        public double Duration { get; }
        public double Chance { get; }

        public TauntAbilityEffect(double duration, double chance)
        {
            Duration = duration;
            Chance = chance;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Sums both duration and chance; an other that is not a taunt gives 0 for each.
            return new TauntAbilityEffect(
                ((this.Duration + (other as TauntAbilityEffect)?.Duration) ?? 0),
                ((this.Chance + (other as TauntAbilityEffect)?.Chance) ?? 0)
            );
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.Taunt);
                // Duration is truncated and assigned, so a later taunt on the same report replaces
                // the earlier duration.
                report.TauntDuration = (int)Duration;
            }
        }
    }
}
