/*
 * Sequence block that picks one minifig from a supplied list: either the one with the lowest HP or
 * the one carrying the most negative status effects, optionally ignoring the caster. It stores the
 * pick in the variable block wired to its Minifig parameter. Run does nothing unless both the list
 * and that output are connected, and Search dispatches to the matching scan.
 */
namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /**
    * @brief A Sequencing block for searching for a specific minifig based on some other metric
    */
    [SequenceBlock("Minifig Search Block", "Action/Lego")]
    class SearchMinifigsBlock : ActionBlock
    {
        /**
        * @brief Defines how to search
        */
        public enum SearchOptions
        {
            LowestHealth,
            MostDebuffs
        }

        public SequenceProperty<SearchOptions> SearchOption;
        public SequenceProperty<object> Value;
        public SequenceProperty<bool> ExcludeCaster;

        Connection OutConnection;
        Connection MinifigsListConnection;
        Connection VariableOutConnection;

        public override string Text
        {
            get { return "Search Minifigs for " + SearchOption.ImmediateValue.ToString(); }
        }

        public SearchMinifigsBlock()
        {
            AddInput("In");

            SearchOption = AddProperty<SearchOptions>("SearchOption", true);
            Value = AddProperty<object>("Value");

            MinifigsListConnection = AddParameter("Enumerable", typeof(List<MinifigAPController>));
            VariableOutConnection = AddParameter("Minifig", typeof(MinifigAPController));

            ExcludeCaster = AddProperty<bool>("ExcludeCaster");

            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (MinifigsListConnection.Connected && VariableOutConnection.Connected)
            {
                List<MinifigAPController> list = (List<MinifigAPController>)MinifigsListConnection.GetValue(context);
                
                if(ExcludeCaster.ImmediateValue)
                {
                    GameObject obj = context.GetScriptOwner().GetGameObject() as GameObject;
                    AbilityScriptComponent asc = obj.GetComponent<AbilityScriptComponent>();

                    MinifigAPController caster = asc.User;

                    // The list is copied before the caster is removed, so the list held by the
                    // input connection is left as it was. Remove drops only the first match and
                    // does nothing when the caster is absent.
                    list = new List<MinifigAPController>(list);
                    list.Remove(caster);
                }

                MinifigAPController result_minifig = Search(SearchOption.ImmediateValue, Value.ImmediateValue, list);

                // Minifig acts as an output: the result goes to the variable block at the source
                // end of its first link, and it may be null when the list is empty.
                VariableBlock temp = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                temp.Set(context, result_minifig);

                result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded, true);
            }
        }

        private MinifigAPController Search(SearchOptions option, object value, List<MinifigAPController> minifigs)
        {
            switch(option)
            {
                case SearchOptions.LowestHealth:
                    return SearchLowestHealth(minifigs);
                case SearchOptions.MostDebuffs:
                    return SearchMostDebuffs(minifigs);
                default:
                    break;
            }

            // Reached only for option values outside the two handled cases.
            return minifigs[0];
        }

        private MinifigAPController SearchLowestHealth(List<MinifigAPController> minifigs)
        {
            // Starting at int.MaxValue lets the first minifig with lower HP win. The strict
            // comparison keeps the earliest of equal HPs, so HPs 40, 25, 25 select the second
            // entry. An empty list returns null.
            double lowest = int.MaxValue;
            MinifigAPController result = null;

            foreach(MinifigAPController minifig in minifigs)
            {
                if(minifig.HP < lowest)
                {
                    lowest = minifig.HP;
                    result = minifig;
                }
            }

            return result;
        }

        private MinifigAPController SearchMostDebuffs(List<MinifigAPController> minifigs)
        {
            // Starting at -1 means the first minifig is chosen even with no debuffs. Each
            // negative-aligned effect counts once across all effect types, and ties keep the
            // earlier minifig, so scores 0, 2, 2 select the second entry. An empty list returns
            // null.
            int highest = -1;
            MinifigAPController result = null;

            foreach(MinifigAPController minifig in minifigs)
            {
                int score = 0;

                foreach(KeyValuePair<StatusEffectType, List<ActiveStatusEffect>> valuePair in minifig.EffectsManager.StatusEffects)
                {
                    foreach(ActiveStatusEffect effect in valuePair.Value)
                    {
                        if(effect.Data.Alignment == StatusEffectAlignmentType.Negative)
                            ++score;
                    }
                }

                if(score > highest)
                {
                    highest = score;
                    result = minifig;
                }
            }

            return result;
        }
    }
}
