/*
 * A sequence block that concatenates two list inputs into a new list and writes it into the
 * variable block wired to Combined Collection. The CollectionType property picks the element type
 * both inputs are read as. A new List of that type is created, so the output variable receives a
 * fresh list rather than either input. All three parameters must be connected; otherwise the block
 * raises a SequenceException instead of continuing.
 */
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Game
{
    [SequenceBlock("Combine Collection", "Action/Lego")]
    public class CombineCollectionBlock : ActionBlock
    {
        Connection OutConnection;
        Connection VariableOneConnection;
        Connection VariableTwoConnection;
        Connection VariableOutConnection;

        /// <summary>
        /// Selects the element type used in Run; each value has its own branch that reads both
        /// inputs as a List of that type.
        /// </summary>
        public enum CollectionTypes
        {
            Minifigs,
            StatusEffects,
            Int,
            String
        }

        public SequenceProperty<CollectionTypes> CollectionType;

        public override string Text
        {
            get { return "Combine Collection"; }
        }

        public CombineCollectionBlock()
        {
            AddInput("In");
            VariableOneConnection = AddParameter("Collection One", typeof(List<MinifigAPController>));
            VariableTwoConnection = AddParameter("Collection Two", typeof(List<MinifigAPController>));
            VariableOutConnection = AddParameter("Combined Collection", typeof(List<MinifigAPController>));

            CollectionType = AddProperty<CollectionTypes>("CollectionType", false, false);

            OutConnection = AddOutput("Out");
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // All three parameters are checked together because both inputs are read for every
            // collection type. The output variable is found by following the link on Combined
            // Collection.
            if (VariableOneConnection.Connected && 
                VariableTwoConnection.Connected &&
                VariableOutConnection.Connected)
            {
                // The source block of the first link is the variable that receives the result; it
                // is written through Set rather than read through GetValue.
                var outputBlock = VariableOutConnection.Links.FirstOrDefault().Source.Block as VariableBlock;

                IList toSetInfo = null;
                if (CollectionType.ImmediateValue == CollectionTypes.Minifigs)
                {
                    var variableOne = VariableOneConnection.GetValue(context) as List<MinifigAPController>;
                    var variableTwo = VariableTwoConnection.GetValue(context) as List<MinifigAPController>;

                    // Order is kept and duplicates are not removed: Collection One's items come
                    // first, then Collection Two's, so [A, B] plus [B, C] gives [A, B, B, C].
                    toSetInfo = new List<MinifigAPController>(variableOne.Concat(variableTwo));
                }
                else if(CollectionType.ImmediateValue == CollectionTypes.StatusEffects)
                {
                    var variableOne = VariableOneConnection.GetValue(context) as List<StatusEffect>;
                    var variableTwo = VariableTwoConnection.GetValue(context) as List<StatusEffect>;

                    toSetInfo = new List<StatusEffect>(variableOne.Concat(variableTwo));
                }
                else if (CollectionType.ImmediateValue == CollectionTypes.Int)
                {
                    var variableOne = VariableOneConnection.GetValue(context) as List<int>;
                    var variableTwo = VariableTwoConnection.GetValue(context) as List<int>;

                    toSetInfo = new List<int>(variableOne.Concat(variableTwo));
                }
                else if (CollectionType.ImmediateValue == CollectionTypes.String)
                {
                    var variableOne = VariableOneConnection.GetValue(context) as List<string>;
                    var variableTwo = VariableTwoConnection.GetValue(context) as List<string>;

                    toSetInfo = new List<string>(variableOne.Concat(variableTwo));
                }

                outputBlock.Set(context, toSetInfo);
            }
            else
            {
                throw new SequenceException(this, "A variableBlock must be attached to ObjectConnection.");
            }

            result.Set(OutConnection);
        }
    }
}
