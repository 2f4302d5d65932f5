/*
 * A negative status that plants a countdown and then a percentage of the user's raw attack as
 * damage. CalculateReport uses the target-minus-user level gap for AbilityProcessor's resist roll,
 * then records countdown and damage or flags the resistance. Combine adds the chance, duration and
 * value of two time-bomb effects.
 */
using Ixtarex.Util;

namespace Game
{
    public class TimeBombAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // duration = number of TURNS
        public double Duration { get; }
        
        // % damage of the user's raw attack power
        public double Value { get; }
        
        public TimeBombAbilityEffect(double chance, double duration, double value)
        {
            Chance = chance;
            Duration = duration;
            Value = value;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Each sum becomes 0 when other is null or another effect type.
            return new TimeBombAbilityEffect((Chance + (other as TimeBombAbilityEffect)?.Chance).GetValueOrDefault(0), (Duration + (other as TimeBombAbilityEffect)?.Duration).GetValueOrDefault(0), (Value + (other as TimeBombAbilityEffect)?.Value).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            MinifigAttributes userAttributes = userController.Attributes;
            MinifigGrowth userGrowth = userController.Growth;
            MinifigAttributes targetAttributes = targetController.Attributes;
            MinifigGrowth targetGrowth = targetController.Growth;
            
            // e.g. target level 11 and user level 10 give a gap of 1.
            int group = targetGrowth.Level - userGrowth.Level;
            
            StatusApplyType statusApplyType = AbilityProcessor.TryApplyNegativeEffect(group, userController, targetController, Chance);
            
            if (statusApplyType == StatusApplyType.Applied)
            {
                report.Modifiers.Add(AbilityEffectModifier.TimeBomb);
                // Both values are truncated: a 2.5-turn countdown becomes 2, and 150.8 percent
                // becomes 150.
                report.TimeBombCountdownDuration = (int)Duration;
                report.TimeBombDamage = (int)Value;
            }
            
            // Other results add nothing to the report.
            if (statusApplyType == StatusApplyType.Resisted)
            {
                report.ResistedEffect = true;
            }
        }
    }
}
