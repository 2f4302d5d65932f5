// Stand-in for the engine's sequence library (Ixtarex.Sequences), its own blocks: the start of a sequence, and
// setting a property of an object.
using System;
using System.Reflection;

namespace Ixtarex.Sequences
{
	/// <summary>Passes control to "out" when the sequence starts.</summary>
	[SequenceBlock("Start", "Event")]
	public class StartBlock : SequenceBlock
	{
		public StartBlock() { Out = AddOutput("out"); }
		public Connection Out { get; }
	}

	/// <summary>Sets the property PropertyName of the "target" value to Value (converted to the property's type), then goes on to "out".</summary>
	[SequenceBlock("Set Property", "Action")]
	public class SetPropertyBlock : ActionBlock
	{
		public SetPropertyBlock()
		{
			AddInput("in");
			Target = AddParameter("target");
			Out = AddOutput("out");
		}

		public Connection Target { get; }
		public Connection Out { get; }

		[BlockProperty]
		public string PropertyName { get; set; }

		[BlockProperty]
		public string Value { get; set; }

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			var target = Target.GetValue(context);
			var p = target?.GetType().GetProperty(PropertyName, BindingFlags.Instance | BindingFlags.Public);
			if (p == null)
			{
				result.Set(null, BehaviorTreeFlowResult.Failure);
				return;
			}
			p.SetValue(target, SequenceLoader.ConvertValue(Value, p.PropertyType));
			result.Set(Out, BehaviorTreeFlowResult.Success);
		}
	}
}
