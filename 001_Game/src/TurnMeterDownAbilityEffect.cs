/*
 * A negative effect that lowers the target's turn meter by a set amount if it gets past the
 * level-based resist roll. CalculateReport records the amount on Applied or flags Resisted.
 * Combine sums the chance and amount of two such effects.
 */
using Ixtarex.Util;

namespace Game
{
    public class TurnMeterDownAbilityEffect : AbilityEffect
    {
        public double Chance { get; }
        public double Value { get; }
        
        public TurnMeterDownAbilityEffect(double chance, double value)
        {
            Chance = chance;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // A null or non-matching other gives 0 for both sums.
            return new TurnMeterDownAbilityEffect((Chance + (other as TurnMeterDownAbilityEffect)?.Chance).GetValueOrDefault(0), (Value + (other as TurnMeterDownAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            MinifigAttributes userAttributes = userController.Attributes;
            MinifigGrowth userGrowth = userController.Growth;
            MinifigAttributes targetAttributes = targetController.Attributes;
            MinifigGrowth targetGrowth = targetController.Growth;
            
            // Target minus user level, e.g. 14 minus 10 gives 4.
            int group = targetGrowth.Level - userGrowth.Level;
            
            StatusApplyType statusApplyType = AbilityProcessor.TryApplyNegativeEffect(group, userController, targetController, Chance);
            
            if (statusApplyType == StatusApplyType.Applied)
            {
                report.Modifiers.Add(AbilityEffectModifier.TurnMeterDown);
                // The amount is stored as a double without truncation, unlike the durations in
                // other effects.
                report.TurnMeterDownAmount = Value;
            }
            
            // Any other result leaves the report unchanged.
            if (statusApplyType == StatusApplyType.Resisted)
            {
                report.ResistedEffect = true;
            }
        }
    }
}
