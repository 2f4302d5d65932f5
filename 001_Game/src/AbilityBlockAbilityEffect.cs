/*
 * Describes a chance-based negative status that blocks the target's abilities for some turns and
 * writes it into an AbilityEffectReport. Combine merges two such effects by summing chance and
 * duration. CalculateReport runs the apply-or-resist check through AbilityProcessor and records
 * either the block or the resistance.
 */
using Ixtarex.Util;

namespace Game
{
    public class AbilityBlockAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // duration = number of TURNS (multipled by 1000 to get TURN METER VALUE)
        public double Duration { get; }
        
        public AbilityBlockAbilityEffect(double chance, double duration)
        {
            Chance = chance;
            Duration = duration;
        }

        /// <summary>
        /// Sums both fields with other. If other is null or another effect type, each sum is null
        /// and GetValueOrDefault turns it into 0, so the result has zero chance and zero duration.
        /// </summary>
        public override AbilityEffect Combine(AbilityEffect other)
        {
            return new AbilityBlockAbilityEffect((Chance + (other as AbilityBlockAbilityEffect)?.Chance).GetValueOrDefault(0), (Duration + (other as AbilityBlockAbilityEffect)?.Duration).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            MinifigAttributes userAttributes = userController.Attributes;
            MinifigGrowth userGrowth = userController.Growth;
            MinifigAttributes targetAttributes = targetController.Attributes;
            MinifigGrowth targetGrowth = targetController.Growth;
            
            // Level gap fed into the resist roll, e.g. target level 12 against user level 10 gives
            // 2.
            int group = targetGrowth.Level - userGrowth.Level;
            
            StatusApplyType statusApplyType = AbilityProcessor.TryApplyNegativeEffect(group, userController, targetController, Chance);
            
            if (statusApplyType == StatusApplyType.Applied)
            {
                report.Modifiers.Add(AbilityEffectModifier.AbilityBlock);
                // The cast truncates, so a duration of 2.7 is reported as 2 turns.
                report.AbilityBlockDuration = (int)Duration;
            }
            
            // Any result other than Applied or Resisted leaves the report untouched.
            if (statusApplyType == StatusApplyType.Resisted)
            {
                report.ResistedEffect = true;
            }
        }
    }
}
