/*
 * Collects per-minifig ability effects and turns them into an AbilityReport. CalculateReport first
 * seeds the report with the entries already calculated. It then runs each pending effect, and
 * after that each stat effect, against one shared AbilityEffectReport per minifig, so all effects
 * for the same minifig accumulate into a single entry.
 */
using System.Collections.Generic;

namespace Game
{
    public class AbilityScriptResult
    {
        public MinifigAPController User { get; set; }
        public MinifigAPController Target { get; set; }

        public Dictionary<MinifigAPController, List<AbilityEffect>> Effects = new Dictionary<MinifigAPController, List<AbilityEffect>>();
        public Dictionary<MinifigAPController, AbilityEffectReport> CalculatedEffects = new Dictionary<MinifigAPController, AbilityEffectReport>();
        public Dictionary<MinifigAPController, List<AbilityEffect>> StatEffects = new Dictionary<MinifigAPController, List<AbilityEffect>>();
        /// <summary>
        /// A hit state stored here is written onto the minifig's report entry before each of its
        /// effects in Effects is calculated; only that loop assigns HitState.
        /// </summary>
        public Dictionary<MinifigAPController, HitStateType> CalculatedHitStates = new Dictionary<MinifigAPController, HitStateType>();

        public AbilityReport CalculateReport()
        {
            var report = new AbilityReport
            {
                User = User,
                MainTarget = Target
            };

            // copy anything that was already calculated to not reapply effect values.
            report.Effects = new Dictionary<MinifigAPController, AbilityEffectReport>(CalculatedEffects);

            // Entries are created lazily: a minifig with no precalculated entry gets a fresh
            // AbilityEffectReport built with User the first time one of its effects is reached.
            foreach (var key in Effects.Keys)
            {
                foreach (var effect in Effects[key])
                {
                    if (!report.Effects.ContainsKey(key))
                    {
                        report.Effects[key] = new AbilityEffectReport(User);
                    }

                    if (CalculatedHitStates.ContainsKey(key))
                    {
                        report.Effects[key].HitState = CalculatedHitStates[key];
                    }
                    
                    effect.CalculateReport(report.User, key, report.Effects[key]);
                }
            }

            // Stat effects run only after every regular effect, so they see whatever the earlier
            // pass wrote into the same entry.
            foreach (var key in StatEffects.Keys)
            {
                foreach (var effect in StatEffects[key])
                {
                    if (!report.Effects.ContainsKey(key))
                    {
                        report.Effects[key] = new AbilityEffectReport(User);
                    }

                    effect.CalculateReport(report.User, key, report.Effects[key]);
                }
            }

            return report;
        }
    }
}
