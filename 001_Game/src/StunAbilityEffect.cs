/*
 * A chance-based negative status that stuns the target for some turns. CalculateReport passes the
 * level gap to AbilityProcessor.TryApplyNegativeEffect and records either the stun or the
 * resistance. Combine sums the chance and duration of two stun effects.
 */
using Ixtarex.Util;

namespace Game
{
    public class StunAbilityEffect : AbilityEffect
    {
        public double Chance { get; }

        // duration = number of TURNS (multipled by 1000 to get TURN METER VALUE)
        public double Duration { get; }
        
        public StunAbilityEffect(double chance, double duration)
        {
            Chance = chance;
            Duration = duration;
        }

        public override AbilityEffect Combine(AbilityEffect other)
        {
            // Both sums become 0 when other is null or not a StunAbilityEffect.
            return new StunAbilityEffect((Chance + (other as StunAbilityEffect)?.Chance).GetValueOrDefault(0), (Duration + (other as StunAbilityEffect)?.Duration).GetValueOrDefault(0));
        }

        public override void CalculateReport(MinifigAPController userController, MinifigAPController targetController, AbilityEffectReport report)
        {
            MinifigAttributes userAttributes = userController.Attributes;
            MinifigGrowth userGrowth = userController.Growth;
            MinifigAttributes targetAttributes = targetController.Attributes;
            MinifigGrowth targetGrowth = targetController.Growth;
            
            // Level gap, e.g. target level 9 against user level 12 gives -3.
            int group = targetGrowth.Level - userGrowth.Level;
            
            StatusApplyType statusApplyType = AbilityProcessor.TryApplyNegativeEffect(group, userController, targetController, Chance);
            
            if (statusApplyType == StatusApplyType.Applied)
            {
                report.Modifiers.Add(AbilityEffectModifier.Stun);
                // The cast drops the fraction: 1.8 becomes 1 turn.
                report.StunDuration = (int)Duration;
            }
            
            // Resisted sets only the flag; no stun is recorded.
            if (statusApplyType == StatusApplyType.Resisted)
            {
                report.ResistedEffect = true;
            }
        }
    }
}
