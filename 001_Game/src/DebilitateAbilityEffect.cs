/*
 * A negative status whose value is the stacking damage-over-time increase described below.
 * CalculateReport uses the target-minus-user level gap for AbilityProcessor's resist roll. It
 * records the effect on success or flags resistance otherwise. Combine adds the chance, duration
 * and value of two debilitate effects.
 */
using Ixtarex.Util;

namespace Game
{
    public class DebilitateAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // duration = number of TURNS
        public double Duration { get; }
        
        /// <summary>
        /// Value = % damage over time increase per turn per number of extra stacks (max of 3)
        /// Max Damage reach after jump is 150% (+50%) in this case.
        /// </summary>
        public double Value { get; }
        
        public DebilitateAbilityEffect(double chance, double duration, double value)
        {
            Chance = chance;
            Duration = duration;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // All three sums fall to 0 when other is null or not a DebilitateAbilityEffect.
            return new DebilitateAbilityEffect((Chance + ((other as DebilitateAbilityEffect)?.Chance)).GetValueOrDefault(), (Duration + (other as DebilitateAbilityEffect)?.Duration).GetValueOrDefault(0), (Value + (other as DebilitateAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            MinifigAttributes userAttributes = userController.Attributes;
            MinifigGrowth userGrowth = userController.Growth;
            MinifigAttributes targetAttributes = targetController.Attributes;
            MinifigGrowth targetGrowth = targetController.Growth;
            
            // e.g. target level 20 and user level 18 give a gap of 2.
            int group = targetGrowth.Level - userGrowth.Level;
            
            StatusApplyType statusApplyType = AbilityProcessor.TryApplyNegativeEffect(group, userController, targetController, Chance);
            
            if (statusApplyType == StatusApplyType.Applied)
            {
                // Writes the same DamageOverTimeDuration and DamageOverTimeAmount fields that
                // DamageOverTimeAbilityEffect uses. Only the Debilitate modifier tells a reader of
                // the report which effect set them, and Value is stored unchanged.
                report.Modifiers.Add(AbilityEffectModifier.Debilitate);
                report.DamageOverTimeDuration = (int)Duration;
                report.DamageOverTimeAmount = Value;
            }
            
            // Other results leave the report unchanged.
            if (statusApplyType == StatusApplyType.Resisted)
            {
                report.ResistedEffect = true;
            }
        }
    }
}
