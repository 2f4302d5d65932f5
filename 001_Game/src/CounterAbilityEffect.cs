
/*
 * Two counter effects that, on a successful chance roll, add a counter modifier and a damage
 * percentage to the report. The Aux variant writes its own modifier and field, so a counter and an
 * aux counter can both appear in one report. Combining sums chance and value, and the subclass
 * rewraps the result to keep its type.
 */
namespace Game
{
    /// <summary>
    /// Combine returns the base type; AuxCounterAbilityEffect overrides it so merging two of those
    /// keeps the Aux subtype.
    /// </summary>
    public class CounterAbilityEffect : AbilityEffect
    {
        public double Chance { get; }
        public double Value { get; }
        
        public CounterAbilityEffect(double chance, double value)
        {
            Chance = chance;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // AuxCounterAbilityEffect derives from this class, so the cast matches it as well. A
            // null or unrelated other turns both sums into 0.
            return new CounterAbilityEffect((Chance + (other as CounterAbilityEffect)?.Chance).GetValueOrDefault(0), (Value + (other as CounterAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.Counter);
                // Truncated value 0 or below falls back to 100, e.g. 0.9 gives 100 and 60.5 gives
                // 60.
                report.CounterDamagePercentage = (int)Value > 0 ? (int)Value : 100;
            }
        }
    }
    
    public class AuxCounterAbilityEffect : CounterAbilityEffect
    {
        public AuxCounterAbilityEffect(double chance, double value) : base(chance, value)
        {
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Safe cast: the base Combine always returns a CounterAbilityEffect.
            var combined = (CounterAbilityEffect)base.Combine(other);
            return new AuxCounterAbilityEffect(combined.Chance, combined.Value);
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.AuxCounter);
                // Same fallback as the base, written to the Aux field.
                report.AuxCounterDamagePercentage = (int)Value > 0 ? (int)Value : 100;
            }
        }
    }
}
