/*
 * Picks one minifig at random from an input list and stores it in the variable linked to the
 * Minifig parameter. Before picking, it can leave out the ability's user, its target, or both.
 * Those come from the AbilityScriptComponent on the game object that owns the running script. The
 * draw uses the shared generator on ActionPhaseDataManager.Instance. When no candidate remains,
 * the run is terminated instead of signalling Out.
 */
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game;

namespace Game
{
    [SequenceBlockAttribute("Get Random Minifig", "Action/Lego")]
    internal class GetRandomMinifigBlock : ActionBlock
    {
        Connection OutConnection;
        Connection MinifigsListConnection;
        Connection VariableOutConnection;

        /// <summary>
        /// When set, removes AbilityScriptComponent.User from the list; ExcludeInvoker does the
        /// same for Target.
        /// </summary>
        public SequenceProperty<bool> ExcludeCaster;
        public SequenceProperty<bool> ExcludeInvoker;

        public override string Text
        {
            get { return "Get Random Minifig"; }
        }
         
        public GetRandomMinifigBlock()
            : base()
        {
            AddInput("In");
            MinifigsListConnection = AddParameter("Enumerable", typeof(List<MinifigAPController>));

            VariableOutConnection = AddParameter("Minifig", typeof(MinifigAPController));

            ExcludeCaster = AddProperty<bool>("ExcludeCaster");
            ExcludeInvoker = AddProperty<bool>("ExcludeInvoker");
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (MinifigsListConnection.Connected && VariableOutConnection.Connected)
            {
                // The cast does not copy anything, so the Remove calls below change the same List
                // object that GetValue returned.
                var list = (List<MinifigAPController>)MinifigsListConnection.GetValue(context);
                var gameObject = context.GetScriptOwner().GetGameObject() as Ixtarex.Engine.GameObject;
                var abilityComponent = gameObject.GetComponent<AbilityScriptComponent>();

                if (ExcludeCaster.ImmediateValue)
                {
                    MinifigAPController minifigCaster = abilityComponent.User;
                    // List.Remove deletes only the first occurrence and does nothing when the
                    // minifig is not in the list.
                    list.Remove(minifigCaster);
                }
                if (ExcludeInvoker.ImmediateValue)
                {
                    MinifigAPController minifigInvoker = abilityComponent.Target;
                    list.Remove(minifigInvoker);
                }

                // This check comes after the exclusions. For example, a list holding only the
                // caster, with ExcludeCaster set, ends here.
                if (list.Count == 0)
                {
                    // The terminate path signals no output and writes nothing to the variable.
                    result.setTerminate();
                }
                else
                {
                    var random = ActionPhaseDataManager.Instance.Random;
                    // The upper bound of Next is exclusive, so with 3 entries the index is 0, 1 or
                    // 2.
                    var randomMinifig = list[random.Next(0, list.Count)];
                   
                    VariableBlock variable = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                    variable.Set(context, randomMinifig);
                    result.Set(OutConnection, BehaviorTreeFlowResult.Success);
                }
                
            }
        }
    }
}
