/*
 * A sequence block that scales the Damage already recorded for one minifig in the last turn report
 * from ActionPhaseManager. Value is a percentage, taken from the property or from a linked
 * variable and converted to a fraction. The damage is multiplied by one plus that fraction, and
 * the report entry is changed in place.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Linq;

namespace Game
{
    [SequenceBlock("Modify Damage (Passive)", "Action/Lego")]
    public class ModifyDamageBlock : ActionBlock
    {
        public SequenceProperty<int> Value;

        protected Connection MinifigConnection;     
        protected Connection OutConnection;

        public override string Text
        {
            get { return "Modify Damage by %"; }
        }

        public ModifyDamageBlock() : base()
        {
            AddInput("In");
            Value = AddProperty<int>("Value", true, true);

            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));    
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (MinifigConnection.Connected)
            {
                var owner = (context.GetScriptOwner().GetGameObject() as GameObject).GetComponent<AbilityScriptComponent>();

                var minifig = MinifigConnection.GetValue(context) as MinifigAPController;

                var report = ActionPhaseManager.Instance.Context.LastTurnReport;

                var finalValue = GetEffectValue(context);

                // Nothing is changed when there is no last turn report or the minifig has no entry
                // in it; the block still continues through Out.
                if (report != null && report.Effects.ContainsKey(minifig))
                {
                    // For example, Damage 40 with Value 25 gives 40 * 1.25 = 50, and Value -50
                    // gives 20. The int cast truncates the product toward zero.
                    report.Effects[minifig].Damage = (int)(report.Effects[minifig].Damage * (1 + finalValue));
                }
            }
            else
            {
                throw new SequenceException(this, "A variableBlock must be attached to OutConnection.");
            }

            result.Set(OutConnection);
        }

        float GetEffectValue(IScriptContext context)
        {
            float finalValue = 0;

            if (Value.Connection?.Links.FirstOrDefault() is Link link)
            {
                finalValue = (int)(link.Source.Block as VariableBlock).Get(context);               
            }
            else
            {
                finalValue = Value.ImmediateValue;
            }

            return finalValue / 100.0f;
        }
    }
}
