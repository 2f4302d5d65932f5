/*
 * Collects the outcome of one use of an ability: who used it, which ability, the main target, and
 * an AbilityEffectReport for each affected minifig, with helpers to look up, list and test those
 * reports.
 */
using System.Collections.Generic;

namespace Game
{
    public class AbilityReport
    {
        public MinifigAPController User;
        public Ability BaseAbility;

        public MinifigAPController MainTarget;

        public Dictionary<MinifigAPController, AbilityEffectReport> Effects = new Dictionary<MinifigAPController, AbilityEffectReport>();

        /// <summary>
        /// Returns null when the main target has no entry in Effects.
        /// </summary>
        public AbilityEffectReport GetTargetReport()
        {
            AbilityEffectReport result;
            Effects.TryGetValue(MainTarget, out result);
            return result;
        }

        public List<MinifigAPController> GetAllTargets()
        {
            return new List<MinifigAPController>(Effects.Keys);
        }
        /// <summary>
        /// Gives true when the recorded damage is at least the target's HP: with HP 100, damage 100
        /// gives 0 and true, and damage 99 gives 1 and false. An indexer lookup is used, so the
        /// target must be a key in Effects.
        /// </summary>
        public bool IsKillShot(MinifigAPController target)
        {
            double targetHealth = Effects[target].Damage;
            double damageDone = target.HP - targetHealth;
            if (damageDone <= 0)
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Unlike AbilityEffectReport.IsEmpty, this ignores HitState and looks only at modifiers
        /// and status effects; with no entries at all it returns true.
        /// </summary>
        public bool IsEmpty()
        {
            foreach (AbilityEffectReport report in Effects.Values)
            {
                if (report.Modifiers.Count > 0 || report.StatusEffects.Count > 0)
                    return false;
            }

            return true;
        }
    }
}
