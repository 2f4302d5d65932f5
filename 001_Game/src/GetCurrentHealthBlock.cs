/*
 * Reads the linked minifig's health and stores it as an int in the variable linked to the Health
 * parameter, either as a percentage or as hit points, depending on the ReturnType editor value.
 */
using Ixtarex.Sequences;
using System.Linq;

namespace Game
{
    [SequenceBlock("Get Current Health", "Action/Lego")]
    public class GetCurrentHealthBlock : ActionBlock
    {
        /// <summary>
        /// Selects which of the two branches in Run produces the stored number.
        /// </summary>
        public enum HealthType
        {
            Percent,
            Value,
        }

        private Connection OutConnection;
        private Connection VariableOutConnection;
        private Connection MinifigConnection;
        public SequenceProperty<HealthType> ReturnType;

        public override string Text
        {
            get
            {
                return "Get current health " + ReturnType.ImmediateValue.ToString();
            }
        }

        public GetCurrentHealthBlock()
        {
            AddInput("In");

            VariableOutConnection = AddParameter("Health", typeof(int));
            MinifigConnection = AddParameter("Minifig", typeof(MinifigAPController));
            ReturnType = AddProperty<HealthType>("ReturnType");
            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Both the minifig and the Health output must be linked.
            if (MinifigConnection.Connected && VariableOutConnection.Connected)
            {
                MinifigAPController minifig = MinifigConnection.GetValue(context) as MinifigAPController;
                int healthToGrab = 0;
                if (ReturnType.ImmediateValue == HealthType.Percent)
                {
                    // The float product is truncated toward zero by the cast; a HealthPercentage
                    // of 0.456 stores 45, not 46.
                    healthToGrab = (int)(minifig.HealthPercentage * 100f);
                }
                else
                {
                    // If HP holds a fraction, the cast drops it.
                    healthToGrab = (int)minifig.HP;
                }
                // Only the first link's source variable receives the number.
                VariableBlock block = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;
                block.Set(context, healthToGrab);

                result.Set(OutConnection, BehaviorTreeFlowResult.Success, true);
            }
        }

    }
}
