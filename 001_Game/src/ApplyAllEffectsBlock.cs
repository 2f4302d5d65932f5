/*
 * Applies a set of status effects to one minifig. Run reads a minifig controller and a collection
 * of effects from its two parameter connections, passes the whole collection to that minifig's
 * effects manager in one call, and then signals Out. When either parameter is unlinked, Run
 * returns without calling result.Set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Sequences;

namespace Game
{
    [SequenceBlockAttribute("Apply All Effects", "Action/Lego")]
    public class ApplyAllEffectsBlock : ActionBlock
    {
        Connection OutConnection;

        Connection EffectsConnection;
        Connection MinifigConnection;
        public override string Text
        {
            get { return "Apply All Effects"; }
        }

        public ApplyAllEffectsBlock()
            : base()
        {
            AddInput("In");
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            EffectsConnection = AddParameter("Effects", typeof(List<ActiveEffect>));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (EffectsConnection.Connected && MinifigConnection.Connected)
            {
                var minifig = (MinifigAPController)MinifigConnection.GetValue(context);
                // The parameter is declared as a list of ActiveEffect, and each of its entries is
                // cast to ActiveStatusEffect.
                var effects = ((System.Collections.IEnumerable)EffectsConnection.GetValue(context)).Cast<ActiveStatusEffect>().ToList();
                // The Cast above throws InvalidCastException on any entry that is not an
                // ActiveStatusEffect, so this call is reached only when every entry converts.
                minifig.EffectsManager.ApplyStatusEffects(effects);
                
                // Out is signalled only after ApplyStatusEffects has returned.
                result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
            }
        }
    }
}
