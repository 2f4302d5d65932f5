/*
 * Collects option providers and appliers and, once created, pushes every provided option key and
 * value to the appliers. Each option goes to the appliers in registration order until one returns
 * true, so the first applier that accepts an option wins. An applier added after creation gets all
 * current options at once; a provider added later is only applied when a later applier is added.
 */
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    [DependsOn(typeof(GameDefinitionSystem))]
    [DependsOn(typeof(SystemLoader))]
    public class PerformanceOptionSystem : ISystem
    {
        private bool created;
        private List<IPerformanceOptionProvider> providers = new List<IPerformanceOptionProvider>();
        private List<IPerformanceOptionApplier> appliers = new List<IPerformanceOptionApplier>();

        [Preserve]
        public PerformanceOptionSystem()
        {
        }

        public void AddProvider(IPerformanceOptionProvider provider)
        {
            providers.Add(provider);
        }

        public void RemoveProvider(IPerformanceOptionProvider provider)
        {
            providers.Remove(provider);
        }

        public void AddApplier(IPerformanceOptionApplier applier)
        {
            appliers.Add(applier);
            // Only the new applier is offered the options, so earlier appliers do not see them
            // twice.
            if (created)
                Apply(new[] { applier });
        }

        public void RemoveApplier(IPerformanceOptionApplier applier)
        {
            appliers.Remove(applier);
        }

        private void ApplyPerformanceOption(string option, object value, IEnumerable<IPerformanceOptionApplier> applierList)
        {
            // Stops at the first applier that reports it handled the option; if none does, the
            // option is dropped.
            foreach (var applier in applierList)
                if (applier.ApplyPerformanceOption(option, value))
                    return;
        }

        private void Apply(IEnumerable<IPerformanceOptionApplier> applierList)
        {
            // Options are read lazily from every provider in order; a key given by two providers
            // is applied twice.
            var providedOptions = providers.SelectMany(x => x.Options);

            foreach (var option in providedOptions)
                ApplyPerformanceOption(option.Key, option.Value, applierList);
        }

        void ISystem.OnCreate()
        {
            created = true;
            Apply(appliers);
        }

        void ISystem.OnUpdate(double dt)
        {
        }

        void ISystem.OnDestroy()
        {
        }
    }
}
