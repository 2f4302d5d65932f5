/*
 * Sequence block that combines two wired values into one integer with the chosen operation and
 * writes it to the variable block linked to Combined Variable. Run converts both inputs to int,
 * GetResult applies the expression, and the result is stored before flow continues through Out.
 */
namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.Sequences;
    using System;
    using System.Linq;

    [SequenceBlock("Variable Operator", "Action/Lego")]
    public class VariableOperatorBlock : ActionBlock
    {
        public enum ExpressionType
        {
            Add,
            Multiply,
            Divide,
            PercentOf
        }

        public SequenceProperty<ExpressionType> Expression;

        private Connection OutConnection;

        private Connection VariableOneConnection;
        private Connection VariableTwoConnection;
        private Connection VariableOutConnection;

        public override string Text
        {
            get { return Expression.ImmediateValue.ToString() + " Variables"; }
        }

        public VariableOperatorBlock()
        {
            AddInput("In");

            Expression = AddProperty<ExpressionType>("Expression");

            VariableOneConnection = AddParameter("Variable One", typeof(object));
            VariableTwoConnection = AddParameter("Variable Two", typeof(object));

            VariableOutConnection = AddParameter("Combined Variable", typeof(object));

            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // All three parameters must be connected; otherwise the block throws a
            // SequenceException instead of continuing.
            if (VariableOneConnection.Connected && VariableTwoConnection.Connected && VariableOutConnection.Connected)
            {
                VariableBlock temp = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;

                // Convert.ToInt32 rounds fractional inputs to the nearest integer, with halves
                // going to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
                int one = Convert.ToInt32(VariableOneConnection.GetValue(context));
                int two = Convert.ToInt32(VariableTwoConnection.GetValue(context));

                int combined = GetResult(one, two);

                temp.Set(context, combined);
            }
            else
            {
                throw new SequenceException(this, "A variableBlock must be attached to ObjectConnection.");
            }

            result.Set(OutConnection, BehaviorTreeFlowResult.Succeeded, true);
        }

        private int GetResult(int one, int two)
        {
            switch (Expression.ImmediateValue)
            {
                case ExpressionType.Add:
                    return one + two;
                case ExpressionType.Multiply:
                    return one * two;
                case ExpressionType.Divide:
                    // A zero divisor yields 0. Otherwise the division is done in float and rounded
                    // the same way, so 7 / 2 gives 4 and 5 / 2 gives 2.
                    if (two == 0)
                        return 0;
                    return Convert.ToInt32(Convert.ToSingle(one) / two);
                case ExpressionType.PercentOf: // two is a % of one
                    // The product is truncated toward zero, so one 50 and two 15 give 7.5, which
                    // is stored as 7.
                    return (int)(one * (two / 100f));
                default:
                    return 0;
            }
        }
    }
}
