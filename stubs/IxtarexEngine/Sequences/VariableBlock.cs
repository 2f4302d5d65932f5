// Stand-in for the engine's Ixtarex.Sequences.VariableBlock: a value block holding one value for each running context.
namespace Ixtarex.Sequences
{
	[SequenceBlock("Variable", "Value")]
	public class VariableBlock : ValueBlock
	{
		public VariableBlock() { Value = AddResult("value"); }

		public Connection Value { get; }

		/// <summary>The value the variable has before anything sets it.</summary>
		[BlockProperty]
		public object InitialValue { get; set; }

		public override bool CanWrite => true;

		public override object Get(IScriptContext context) => context.GetConnectionValue(Value, out var v) ? v : InitialValue;

		public void Set(IScriptContext context, object value) => Value.SetValue(value, context);
	}
}
