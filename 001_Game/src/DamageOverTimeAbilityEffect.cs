/*
 * A negative status that deals a total raw damage spread over a number of turns. CalculateReport
 * feeds the level gap between target and user into AbilityProcessor.TryApplyNegativeEffect. When
 * the status is applied, it records the modifier, duration and total amount; when it is resisted,
 * it only flags the resistance. Combine adds the chance, duration and total damage of two such
 * effects.
 */
using Ixtarex.Util;

namespace Game
{
    public class DamageOverTimeAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // duration = number of TURNS
        public double Duration { get; }
        
        /// <summary>
        /// Value = total damage raw over the duration
        /// </summary>
        public double Value { get; }
        
        public DamageOverTimeAbilityEffect(double chance, double duration, double value)
        {
            Chance = chance;
            Duration = duration;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Each of the three sums becomes 0 when other is null or another type.
            return new DamageOverTimeAbilityEffect((Chance + ((other as DamageOverTimeAbilityEffect)?.Chance)).GetValueOrDefault(), (Duration + (other as DamageOverTimeAbilityEffect)?.Duration).GetValueOrDefault(0), (Value + (other as DamageOverTimeAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            MinifigAttributes userAttributes = userController.Attributes;
            MinifigGrowth userGrowth = userController.Growth;
            MinifigAttributes targetAttributes = targetController.Attributes;
            MinifigGrowth targetGrowth = targetController.Growth;
            
            // Target minus user level, e.g. 8 minus 10 gives -2 when the user outranks the target.
            int group = targetGrowth.Level - userGrowth.Level;
            
            StatusApplyType statusApplyType = AbilityProcessor.TryApplyNegativeEffect(group, userController, targetController, Chance);
            
            if (statusApplyType == StatusApplyType.Applied)
            {
                report.Modifiers.Add(AbilityEffectModifier.DamageOverTime);
                // Duration is truncated to whole turns, while the damage amount keeps its
                // fraction.
                report.DamageOverTimeDuration = (int)Duration;
                report.DamageOverTimeAmount = Value;
            }
            
            // Any other result adds nothing to the report.
            if (statusApplyType == StatusApplyType.Resisted)
            {
                report.ResistedEffect = true;
            }
        }
    }
}
