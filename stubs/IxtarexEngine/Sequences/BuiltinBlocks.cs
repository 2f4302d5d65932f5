// Stand-in for the engine's sequence library (Ixtarex.Sequences), its own blocks: the start of a sequence, setting a
// property of an object, and a component of the script's object with its events and properties.
using System;
using System.Collections.Generic;
using System.Linq;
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

	/// <summary>
	/// The component of the script's object whose type (full name) is ComponentType: each of its events is an event
	/// output of the event's name, fired when the component raises it (events whose handler takes a sender and an
	/// EventArgs), with each of its properties, as it is then, on a result of the property's name.
	/// </summary>
	[SequenceBlock("Component", "Object")]
	public class ComponentBlock : SequenceBlock
	{
		readonly List<(object component, EventInfo info, Delegate handler)> handlers = new List<(object, EventInfo, Delegate)>();

		[BlockProperty]
		public string ComponentType { get; set; }

		public override void Init()
		{
			Type type = SequenceReflection.Instance.GetType(ComponentType) ?? throw new SequenceException(this, "Unknown component type " + ComponentType);
			foreach (var e in type.GetEvents())
				AddEventOutput(e.Name);
			foreach (var p in type.GetProperties().Where(p => p.GetIndexParameters().Length == 0))
				AddResult(p.Name, p.PropertyType);
		}

		public override void Init(IScriptContext context)
		{
			var owner = context.GetScriptOwner();
			object component = owner.GetGameObjectComponent(owner.GetGameObject(), ComponentType);
			if (component == null)
				return;
			foreach (var e in component.GetType().GetEvents())
			{
				var raised = new Raised { Block = this, Context = context, Component = component, Output = GetConnection(e.Name) };
				var handler = Delegate.CreateDelegate(e.EventHandlerType, raised, nameof(Raised.Fire), false, false);
				if (handler == null)
					continue;
				e.AddEventHandler(component, handler);
				handlers.Add((component, e, handler));
			}
		}

		public override void OnStop(IScriptContext context)
		{
			foreach (var (component, info, handler) in handlers)
				info.RemoveEventHandler(component, handler);
			handlers.Clear();
		}

		class Raised
		{
			public ComponentBlock Block;
			public IScriptContext Context;
			public object Component;
			public Connection Output;

			public void Fire(object sender, EventArgs e)
			{
				var values = Block.Connections.Where(c => c.Kind == ConnectionKind.Result)
					.ToDictionary(c => c, c => Component.GetType().GetProperty(c.Name).GetValue(Component));
				Context.scriptContext_EventTriggered(sender, new EventTriggeredEventArgs(Output, sender, values));
			}
		}
	}
}
