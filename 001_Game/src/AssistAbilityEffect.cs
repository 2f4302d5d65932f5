
/*
 * Two assist effects that, on a successful chance roll, add an assist modifier and a damage
 * percentage to the report. The random-target variant writes its own modifier and field, so both
 * can appear in one report. Combining sums chance and value, and the derived class rewraps the
 * base result so its type survives the merge.
 */
namespace Game
{
    /// <summary>
    /// Combine returns the base type; RandomTargetAssistAbilityEffect overrides it so merging two
    /// of those keeps the derived type.
    /// </summary>
    public class AssistAbilityEffect : AbilityEffect
    {
        public double Chance { get; }
        public double Value { get; }
        
        public AssistAbilityEffect(double chance, double value)
        {
            Chance = chance;
            Value = value;
        }

        /// <summary>
        /// RandomTargetAssistAbilityEffect derives from this class, so the cast matches it too and
        /// a plain and a random-target assist sum together. Any other type, or null, gives 0 for
        /// both fields.
        /// </summary>
        public override AbilityEffect Combine(AbilityEffect other)
        {
            return new AssistAbilityEffect((Chance + (other as AssistAbilityEffect)?.Chance).GetValueOrDefault(0), (Value + (other as AssistAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.Assist);
                // Value is truncated first. A value of 0, a negative value or anything below 1
                // (0.5 becomes 0) falls back to 100, while 75.9 is stored as 75.
                report.AssistDamagePercentage = (int)Value > 0 ? (int)Value : 100;
            }
        }
    }
    
    public class RandomTargetAssistAbilityEffect : AssistAbilityEffect
    {
        public RandomTargetAssistAbilityEffect(double chance, double value) : base(chance, value)
        {
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // The cast holds because the base Combine always builds an AssistAbilityEffect.
            var combined = (AssistAbilityEffect)base.Combine(other);
            return new RandomTargetAssistAbilityEffect(combined.Chance, combined.Value);
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.RandomTargetAssist);
                // Same fallback as the base: a truncated value of 0 or less is reported as 100.
                report.RandomTargetAssistDamagePercentage = (int)Value > 0 ? (int)Value : 100;
            }
        }
    }
}
