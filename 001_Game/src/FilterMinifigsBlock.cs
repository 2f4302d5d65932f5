/*
 * Narrows a list of minifig controllers by one chosen criterion and writes the narrowed list into
 * the variable block linked to the Minifigs parameter. Run reads the input list and calls Search,
 * which dispatches on SearchOption to one of three helpers. Each helper builds a fresh list that
 * keeps the input order. The count of the result then decides between the Out and Empty outputs.
 * The Value property is a string whose meaning depends on the option: a tag, an integer
 * percentage, or the name of a StatusEffectType member.
 */
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [SequenceBlockAttribute("Minifig Filter Block", "Action/Lego")]
    internal class FilterMinifigsBlock : ActionBlock
    {
        Connection OutConnection;
        Connection EmptyConnection;
        Connection MinifigsListConnection;
        Connection VariableOutConnection;

        /// <summary>
        /// Each member selects one path in Search. The two threshold members share one helper and
        /// differ only in its direction flag.
        /// </summary>
        public enum SearchOptions
        {
            Tag,
            HealthThresholdBelow,
            HealthThresholdAbove,
            HasStatusEffect,
        }

        public SequenceProperty<SearchOptions> SearchOption;
        /// <summary>
        /// For the threshold options this text goes through int.Parse, which throws FormatException
        /// on non-numeric text. For HasStatusEffect it goes through Enum.Parse, which is
        /// case-sensitive and throws ArgumentException on an unknown name.
        /// </summary>
        public SequenceProperty<string> Value;

        public override string Text
        {
            // The label follows the current option, for example "Filter Minifigs by
            // HasStatusEffect".
            get { return "Filter Minifigs by " + SearchOption.ImmediateValue; }
        }

        public FilterMinifigsBlock()
           : base()
        {
            AddInput("In");
            SearchOption = AddProperty<SearchOptions>("SearchOption", true);
            Value = AddProperty<string>("Value");

            MinifigsListConnection = AddParameter("Enumerable", typeof(List<MinifigAPController>));

            // Declared as a parameter but used as an output: Run never calls GetValue on it and
            // instead writes through its first link.
            VariableOutConnection = AddParameter("Minifigs", typeof(List<MinifigAPController>));

            OutConnection = AddOutput("Out");
            EmptyConnection = AddOutput("Empty");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Both the input list and the output must be linked; otherwise no result is set.
            if (MinifigsListConnection.Connected && VariableOutConnection.Connected)
            {
                var list = (List<MinifigAPController>)MinifigsListConnection.GetValue(context);
                var filteredMinifigs = Search(SearchOption.ImmediateValue, Value.ImmediateValue, list);

                // The target is the source block of the first link, taken as a VariableBlock. The
                // list is stored before the branch is chosen, so the variable holds the result on
                // both the Out and the Empty path.
                VariableBlock variable = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                variable.Set(context, filteredMinifigs);
                // Empty fires whether nothing matched or the input list was already empty.
                if (filteredMinifigs.Count == 0)
                {
                    result.Set(EmptyConnection, BehaviorTreeFlowResult.Success, true);
                }
                else
                {
                    result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
                }
            }
        }

        private List<MinifigAPController> Search(SearchOptions option, string value, List<MinifigAPController> minifigs)
        {
            // Example: HealthThresholdBelow with Value "30" becomes SearchByHealthPercentage(30,
            // list, false).
            switch (option)
            {
                case SearchOptions.Tag:
                    return SearchByTag(value, minifigs);
                case SearchOptions.HealthThresholdBelow:
                    return SearchByHealthPercentage(int.Parse(value), minifigs, false);
                case SearchOptions.HealthThresholdAbove:
                    return SearchByHealthPercentage(int.Parse(value), minifigs, true);
                case SearchOptions.HasStatusEffect:
                    StatusEffectType effectType = (StatusEffectType)System.Enum.Parse(typeof(StatusEffectType), value);
                    return SearchByActiveEffect(effectType, minifigs);
                default:
                    // Reached only for a value outside the four members. It returns a new list
                    // holding the same entries, not the input list object.
                    return new List<MinifigAPController>(minifigs);
            }
        }

        private List<MinifigAPController> SearchByTag(string tag, List<MinifigAPController> minifigs)
        {
            List<MinifigAPController> result = new List<MinifigAPController>();
            foreach (MinifigAPController m in minifigs)
            {
                if (m.Tags.Contains(tag))
                {
                    result.Add(m);
                }
            }
            return result;
        }

        /// <summary>
        /// Both comparisons are inclusive. With healthPercent 50, a minifig at exactly 50 passes
        /// both the Below and the Above filter.
        /// </summary>
        private List<MinifigAPController> SearchByHealthPercentage(int healthPercent, List<MinifigAPController> minifigs, bool isAbove)
        {
            List<MinifigAPController> result = new List<MinifigAPController>();
            foreach (MinifigAPController m in minifigs)
            {
                if (!isAbove)
                {
                    if (m.HealthPercentage <= healthPercent)
                    {
                        result.Add(m);
                    }
                }
                else
                {
                    if (m.HealthPercentage >= healthPercent)
                    {
                        result.Add(m);
                    }
                }
            }
            return result;
        }

        private List<MinifigAPController> SearchByActiveEffect(StatusEffectType effect, List<MinifigAPController> minifigs)
        {
            List<MinifigAPController> result = new List<MinifigAPController>();
            foreach (MinifigAPController m in minifigs)
            {
                // Whether a minifig has the effect is decided by its effects manager; this loop
                // only collects the minifigs for which it answers true.
                if (m.EffectsManager.HasStatusEffect(effect))
                {
                    result.Add(m);
                }
            }
            return result;
        }
    }
}
