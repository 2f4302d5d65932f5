/*
 * A sequence block that reads a calculated number for one minifig from an ability report and
 * stores it in the variable block linked to Value. ReportType chooses between two sources: the
 * current-sequence report held by the script owner's AbilityScriptComponent, or the last turn
 * report from ActionPhaseManager. Effect chooses which field of the minifig's AbilityEffectReport
 * is read.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Linq;

namespace Game
{
    [SequenceBlock("Get Calculated Value", "Action/Lego")]
    public class GetCalculatedValueBlock : ActionBlock
    {
        public enum ReportTypes
        {
            CurrentSequenceReport,
            CurrentTurnReport
        }

        public SequenceProperty<ReportTypes> ReportType;
        public SequenceProperty<AbilityEffectModifier> Effect;

        protected Connection MinifigConnection;
        Connection VariableOutConnection;
        protected Connection OutConnection;

        public override string Text
        {
            get { return "Get Report " + Effect.ToString(); }
        }

        public GetCalculatedValueBlock()
        {
            AddInput("In");
            ReportType = AddProperty<ReportTypes>("ReportType", false, false);
            Effect = AddProperty<AbilityEffectModifier>("Effect", true, false);

            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            VariableOutConnection = AddParameter("Value", typeof(object));
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (MinifigConnection.Connected &&
                VariableOutConnection.Connected)
            {
                var owner = (context.GetScriptOwner().GetGameObject() as GameObject).GetComponent<AbilityScriptComponent>();

                var minifig = MinifigConnection.GetValue(context) as MinifigAPController;

                AbilityEffectReport attributeReport = null;

                // In the turn-report branch, TryGetValue leaves attributeReport null when the last
                // turn report has no entry for the minifig.
                if (ReportType.ImmediateValue == ReportTypes.CurrentSequenceReport)
                    attributeReport = owner.GetReportForMinifig(minifig);
                else if (ReportType.ImmediateValue == ReportTypes.CurrentTurnReport)
                    ActionPhaseManager.Instance.Context.LastTurnReport.Effects.TryGetValue(minifig, out attributeReport);

                // With no report entry for the minifig, the stored value is 0 rather than an
                // error.
                int finalValue = 0;
                if (attributeReport != null)
                {
                    finalValue = GetEffectValue(attributeReport);
                }

                // The result overwrites whatever the first variable block linked to Value held.
                var outputBlock = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                outputBlock.Set(context, finalValue);
            }
            else
            {
                throw new SequenceException(this, "A variableBlock must be attached to OutConnection.");
            }

            result.Set(OutConnection);
        }

        /// <summary>
        /// Maps the Effect property to a field of the report. Damage is the only modifier with a
        /// case; every other modifier raises a SequenceException.
        /// </summary>
        int GetEffectValue(AbilityEffectReport report)
        {
            switch (Effect.ImmediateValue)
            {
                case AbilityEffectModifier.Damage:
                    return report.Damage;
            }

            throw new SequenceException(this, "No implementation for calculated value on effect " + Effect.ImmediateValue);
        }
    }
}
