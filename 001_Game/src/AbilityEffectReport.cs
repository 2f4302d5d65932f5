/*
 * Records what one ability did to one minifig: the hit state, damage, heal, and the duration and
 * amount of each effect it applies, plus its status effects and stat changes. The ActiveEffect
 * attributes on the class pair each AbilityEffectModifier with the names of properties on this
 * class that hold its duration and, for some, its amount. GetActiveEffects reads those attributes
 * by reflection and yields effects only for modifiers that were added to Modifiers. Stat up and
 * down kinds are expanded from ModifiedStats instead, giving one effect per matching StatModifier.
 * Callers fill in the values and modifiers first, then enumerate the effects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Game
{
    // The first name in each attribute is the duration property and the second, where given, is
    // the amount property; one-shot effects name InstantDuration (0) and others name
    // UnlimitedDuration (-1), so every entry has a duration property to point at.
    [ActiveEffect(AbilityEffectModifier.Debilitate, nameof(DebilitateDuration), nameof(DebilitateAmount))]
    [ActiveEffect(AbilityEffectModifier.DamageOverTime, nameof(DamageOverTimeDuration), nameof(DamageOverTimeAmount))]
    [ActiveEffect(AbilityEffectModifier.Daze, nameof(DazeDuration))]
    [ActiveEffect(AbilityEffectModifier.TurnMeterDown, nameof(InstantDuration), nameof(TurnMeterDownAmount))]
    [ActiveEffect(AbilityEffectModifier.Deathproof, nameof(UnlimitedDuration))]
    [ActiveEffect(AbilityEffectModifier.Cleanse, nameof(InstantDuration), nameof(CleanseAmount))]
    [ActiveEffect(AbilityEffectModifier.Stealth, nameof(StealthDuration))]
    [ActiveEffect(AbilityEffectModifier.Stun, nameof(StunDuration))]
    [ActiveEffect(AbilityEffectModifier.TurnMeterUp, nameof(InstantDuration), nameof(TurnMeterUpAmount))]
    [ActiveEffect(AbilityEffectModifier.HealOverTime, nameof(HealOverTimeDuration), nameof(HealOverTimeAmount))]
    
    [ActiveEffect(AbilityEffectModifier.Counter, nameof(InstantDuration), nameof(CounterDamagePercentage))]
    [ActiveEffect(AbilityEffectModifier.AuxCounter, nameof(InstantDuration), nameof(AuxCounterDamagePercentage))]
    [ActiveEffect(AbilityEffectModifier.Assist, nameof(InstantDuration), nameof(AssistDamagePercentage))]
    [ActiveEffect(AbilityEffectModifier.RandomTargetAssist, nameof(InstantDuration), nameof(RandomTargetAssistDamagePercentage))]
    [ActiveEffect(AbilityEffectModifier.BonusAttack, nameof(InstantDuration), nameof(BonusDamagePercentage))]
    [ActiveEffect(AbilityEffectModifier.Clumsy, nameof(ClumsyDuration))]
    [ActiveEffect(AbilityEffectModifier.Retribution, nameof(ModifiedRetributionDuration))]

    [ActiveEffect(AbilityEffectModifier.TimeBomb, nameof(TimeBombCountdownDuration), nameof(TimeBombDamage))]
    [ActiveEffect(AbilityEffectModifier.Bodyguard, nameof(BodyguardDuration), nameof(BodyguardValue))]
    [ActiveEffect(AbilityEffectModifier.ReversePositive, nameof(InstantDuration))]
    [ActiveEffect(AbilityEffectModifier.ReverseNegative, nameof(InstantDuration))]
    [ActiveEffect(AbilityEffectModifier.Prepared, nameof(UnlimitedDuration))]
    [ActiveEffect(AbilityEffectModifier.Dodgy, nameof(UnlimitedDuration))]
    [ActiveEffect(AbilityEffectModifier.CooldownRefresh, nameof(InstantDuration), nameof(CooldownRefreshAmount))]
    [ActiveEffect(AbilityEffectModifier.AbilityBlock, nameof(AbilityBlockDuration))]
    [ActiveEffect(AbilityEffectModifier.Token, nameof(UnlimitedDuration))]

    [ActiveEffect(AbilityEffectModifier.StatDown, nameof(ModifiedStatDuration))]
    [ActiveEffect(AbilityEffectModifier.StatDownLiteral, nameof(ModifiedStatDuration))]
    [ActiveEffect(AbilityEffectModifier.StatUp, nameof(ModifiedStatDuration))]
    [ActiveEffect(AbilityEffectModifier.StatUpLiteral, nameof(ModifiedStatDuration))]
    [ActiveEffect(AbilityEffectModifier.Taunt, nameof(TauntDuration))]
    public class AbilityEffectReport
    {
        // Get-only constants exposed as properties so the attributes above can refer to them by
        // nameof like any other duration.
        public int UnlimitedDuration { get; } = -1;
        public int InstantDuration { get; } = 0;

        // The minifig that used the ability, fixed by the constructor.
        public MinifigAPController Assailant;
        public HitStateType HitState { get; set; }
        public bool ResistedEffect { get; set; }
        public int Damage { get; set; }
        public int Heal { get; set; }
        public int ModifiedStatDuration { get; set; }
        public int TauntDuration { get; set; }
        public int StunDuration { get; set; }
        public double ReviveLifePercent { get; set; }
        public int StealthDuration { get; set; }
        public int CleanseAmount { get; set; }
        public double TurnMeterUpAmount { get; set; }
        public double TurnMeterDownAmount { get; set; }
        public int DazeDuration { get; set; }
        public int DamageOverTimeDuration { get; set; }
        public double DamageOverTimeAmount { get; set; }
        public int DebilitateDuration { get; set; }
        public double DebilitateAmount { get; set; }
        public int HealOverTimeDuration { get; set; }
        public double HealOverTimeAmount { get; set; }
        public double CooldownRefreshAmount { get; set; }
        public double AbilityBlockDuration { get; set; }
        public double ModifiedRetributionDuration { get; set; }
        public int TimeBombCountdownDuration { get; set; }
        public int TimeBombDamage { get; set; }
        public int BodyguardDuration { get; set; }
        public int BodyguardValue { get; set; }

        public int AssistDamagePercentage { get; set; }
        public int RandomTargetAssistDamagePercentage { get; set; }
        public int CounterDamagePercentage { get; set; }
        public int AuxCounterDamagePercentage { get; set; }
        public int BonusDamagePercentage { get; set; }

        public int ClumsyDuration { get; set; }



        // Filled through AddStatusEffect, and counted by IsEmpty.
        public List<ActiveStatusEffect> StatusEffects = new List<ActiveStatusEffect>();
        // Acts as the gate for GetActiveEffects: an attribute's effect is produced only if its
        // modifier is in this list, and listing a modifier twice still yields it once.
        public List<AbilityEffectModifier> Modifiers { get; } = new List<AbilityEffectModifier>();
        // Entries here are read only for stat kinds that also appear in Modifiers; entries of
        // other kinds are ignored.
        public List<StatModifier> ModifiedStats { get; set; } = new List<StatModifier>();

        public AbilityEffectReport(MinifigAPController assailant)
        {
            this.Assailant = assailant;
        }

        // Wraps the component with its duration and converts each of its triggers with this
        // report, so any report values the triggers read should be set before this call.
        public void AddStatusEffect(StatusEffectComponent component, int duration)
        {
            var effect = new ActiveStatusEffect
                         {
                                 Data = component,
                                 Duration = duration
                         };

            // Each trigger adds one effect, in the component's trigger order.
            foreach (StatusEffectTriggerComponent trigger in component.Triggers)
            {
                effect.Effects.Add(trigger.ToActiveEffect(this));
            }

            StatusEffects.Add(effect);
        }

        // This is a lazy iterator, so Modifiers and ModifiedStats are read when it is enumerated,
        // not when it is called, and a second enumeration reflects any changes made in between.
        public IEnumerable<ActiveEffect> GetActiveEffects()
        {
            foreach (ActiveEffectAttribute attribute in GetType().GetCustomAttributes<ActiveEffectAttribute>())
            {
                // Attributes whose effect type does not convert to a modifier give null and are
                // skipped.
                AbilityEffectModifier? attributeType = attribute.EffectType.ToAbilityEffectModifier();
                if (attributeType != null && Modifiers.Contains(attributeType.Value))
                {
                    // The four stat kinds share one attribute each but can have many entries. For
                    // example, with StatUp in Modifiers and two StatUp entries in ModifiedStats,
                    // two effects are yielded.
                    if (attributeType.Value == AbilityEffectModifier.StatUp ||
                            attributeType.Value == AbilityEffectModifier.StatDown ||
                            attributeType.Value == AbilityEffectModifier.StatUpLiteral ||
                            attributeType.Value == AbilityEffectModifier.StatDownLiteral)
                    {
                        IEnumerable<StatModifier> effectsOfType = ModifiedStats.Where(s => s.AbilityEffectModifier == attributeType.Value);
                        foreach (StatModifier effect in effectsOfType)
                        {
                            yield return effect.GetActiveEffect();
                        }
                    }
                    else
                    {
                        // Everything else
                        ActiveEffect effect = attribute.CreateActiveEffect(this);
                        // An attribute may produce no effect, and such attributes add nothing to
                        // the sequence.
                        if (effect != null)
                            yield return effect;
                    }
                }
            }
        }

        // Damage and Heal are not checked, so a report with only Damage set, no modifiers, no
        // status effects and a None hit state counts as empty.
        public bool IsEmpty()
        {
            return Modifiers.Count == 0 && StatusEffects.Count == 0 && HitState == HitStateType.None;
        }
    }

    /// <summary>
    /// One stat change: its duration, its amount, the stat it affects and whether it is an up, down
    /// or literal kind.
    /// </summary>
    public class StatModifier
    {
        public int ModifiedStatDuration { get; set; }
        public float ModifiedStatAmount { get; set; }
        public MinifigAttributeId ModifiedStatType { get; set; }
        public AbilityEffectModifier AbilityEffectModifier { get; set; }

        public StatModifier(int dur, float amount, MinifigAttributeId id, AbilityEffectModifier modifier)
        {
            ModifiedStatDuration = dur;
            ModifiedStatAmount = amount;
            ModifiedStatType = id;
            AbilityEffectModifier = modifier;
        }

        /// <summary>
        /// Builds the effect from the amount and stat type, with its Type taken from this entry's
        /// modifier; the duration is not copied into the effect.
        /// </summary>
        public ActiveEffect GetActiveEffect()
        {
            return new ActiveEffect
                   {
                           Value = ModifiedStatAmount,
                           ModifiedAttribute = ModifiedStatType,
                           Type = (AbilityEffectModifier) System.Enum.Parse(typeof(AbilityEffectModifier), AbilityEffectModifier.ToString())
                   };
        }
    }
}
