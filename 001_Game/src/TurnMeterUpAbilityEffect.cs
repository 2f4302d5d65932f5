
/*
 * Raises the turn meter by a set amount after a plain chance roll. Combine sums the chance and
 * amount of two such effects.
 */
namespace Game
{
    public class TurnMeterUpAbilityEffect : AbilityEffect
    {
        public double Chance { get; }
        public double Value { get; }
        
        public TurnMeterUpAbilityEffect(double chance, double value)
        {
            Chance = chance;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Null or another type yields 0 for both.
            return new TurnMeterUpAbilityEffect((Chance + (other as TurnMeterUpAbilityEffect)?.Chance).GetValueOrDefault(0), (Value + (other as TurnMeterUpAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            if (AbilityProcessor.TryApplyEffect(Chance))
            {
                report.Modifiers.Add(AbilityEffectModifier.TurnMeterUp);
                // No level-based resistance applies, so ResistedEffect is never set here.
                report.TurnMeterUpAmount = Value;
            }
        }
    }
}
