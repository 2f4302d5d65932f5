// Stand-in for the engine's sequence library (Ixtarex.Sequences): a sequence, the host that runs it for a script component,
// and the loader reading a sequence file. File form (XML):
//   <Sequence>
//     <Block id="1" type="Full.Type.Name"> <Property name="Path" value=":Light"/> </Block> ...
//     (a property names a property of the block, or a SequenceProperty field, whose immediate value it sets)
//     <Link from="1.out" to="2.in"/> ...
//   </Sequence>
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Ixtarex.Sequences
{
	/// <summary>The component a sequence runs for.</summary>
	public interface IScriptComponent
	{
		object GetGameObject();
		object GetGameObjectComponent(string instanceName, string type);
		object GetGameObjectComponent(object gameObject, string type);
		IStateMachine GetStateMachine();
	}

	/// <summary>What a running block sees: its owner and the values set on connections in this run.</summary>
	public interface IScriptContext
	{
		IScriptComponent GetScriptOwner();
		bool GetConnectionValue(Connection connection, out object value);
		void SetConnectionValue(Connection connection, object value);
		void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e);
	}

	public class PropertyChangedEventArgs : EventArgs
	{
		public PropertyChangedEventArgs(string propertyName, object oldValue, object newValue)
		{
			PropertyName = propertyName; OldValue = oldValue; NewValue = newValue;
		}
		public string PropertyName { get; }
		public object OldValue { get; }
		public object NewValue { get; }
	}

	public class InstanceEventArgs : EventArgs
	{
		public InstanceEventArgs(IScriptContext context) { Context = context; }
		public IScriptContext Context { get; }
	}

	/// <summary>Debugger hooks of a sequence.</summary>
	public class SequenceDebugContext
	{
		public event EventHandler<InstanceEventArgs> BreakpointReached;
		public event EventHandler Continue;
		public event EventHandler Step;
		public void OnBreakpointReached(IScriptContext context) => BreakpointReached?.Invoke(this, new InstanceEventArgs(context));
		public void OnContinue() => Continue?.Invoke(this, EventArgs.Empty);
		public void OnStep() => Step?.Invoke(this, EventArgs.Empty);
	}

	public interface ISequenceHost
	{
		event EventHandler<PropertyChangedEventArgs> CurrentSequenceExecutedChanged;
		void SetSequence(Sequence sequence);
		void Update(float dt);
		void Resume();
		bool Step();
	}

	public class Sequence : IDisposable
	{
		/// <summary>The game the sequences run in (set by the game's sequence system).</summary>
		public static IGame GameInterface { get; set; }

		public Sequence(IEnumerable<SequenceBlock> blocks, string sourcePath)
		{
			Blocks = blocks.ToList();
			SourcePath = sourcePath;
		}

		public IReadOnlyList<SequenceBlock> Blocks { get; }
		public string SourcePath { get; }
		public SequenceDebugContext DebugContext { get; set; }

		/// <summary>Sets every block up for a run in the host's context.</summary>
		public void Init(ISequenceHost host)
		{
			var context = host as IScriptContext;
			foreach (var b in Blocks)
				b.Init(context);
		}

		public void OnStop(ISequenceHost host)
		{
			var context = host as IScriptContext;
			foreach (var b in Blocks)
				b.OnStop(context);
		}

		public void Dispose() { }
	}

	/// <summary>
	/// Runs a sequence for a script component: when its state machine starts the sequence, control leaves each
	/// start block; each action block reached runs at once and passes control on through the outputs it set.
	/// A block that answers Running runs again on the next Update.
	/// </summary>
	public class SequenceHost : ISequenceHost, IScriptContext, IDisposable
	{
		readonly IScriptComponent owner;
		readonly StateMachine stateMachine;
		readonly Dictionary<Connection, object> values = new Dictionary<Connection, object>();
		List<(ActionBlock block, Connection input)> again = new List<(ActionBlock, Connection)>();
		Sequence sequence;

		public SequenceHost(IScriptComponent owner, StateMachine stateMachine)
		{
			this.owner = owner;
			this.stateMachine = stateMachine;
			stateMachine.SequenceStart += OnSequenceStart;
		}

		public event EventHandler<PropertyChangedEventArgs> CurrentSequenceExecutedChanged;

		public IScriptComponent GetScriptOwner() => owner;

		public bool GetConnectionValue(Connection connection, out object value) => values.TryGetValue(connection, out value);
		public void SetConnectionValue(Connection connection, object value) => values[connection] = value;

		public void SetSequence(Sequence sequence)
		{
			var old = this.sequence;
			this.sequence = sequence;
			CurrentSequenceExecutedChanged?.Invoke(this, new PropertyChangedEventArgs("CurrentSequenceExecuted", old, sequence));
		}

		void OnSequenceStart(object sender, EventArgs e)
		{
			if (sequence == null) return;
			foreach (var start in sequence.Blocks.OfType<StartBlock>())
				Fire(start.Out);
		}

		/// <summary>Passes control through an output to every input linked to it.</summary>
		public void Fire(Connection output)
		{
			foreach (var input in output.Links.Select(l => l.Target).ToArray())
				if (input.Block is ActionBlock action && input.Kind == ConnectionKind.Input)
					Run(action, input);
		}

		void Run(ActionBlock block, Connection input)
		{
			var result = new RunResult();
			block.Run(input, this, result);
			if (result.FlowResult == BehaviorTreeFlowResult.Running)
			{
				again.Add((block, input));
				return;
			}
			foreach (var output in result.Outputs)
				Fire(output);
		}

		public void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e)
		{
			foreach (var kv in e.Values)
				values[kv.Key] = kv.Value;
			Fire(e.Output);
		}

		public void Update(float dt)
		{
			var pending = again;
			again = new List<(ActionBlock, Connection)>();
			foreach (var (block, input) in pending)
				Run(block, input);
		}

		public void Resume() { }

		public bool Step()
		{
			Update(0);
			return true;
		}

		public void Dispose()
		{
			stateMachine.SequenceStart -= OnSequenceStart;
			again.Clear();
		}
	}

	public static class SequenceLoader
	{
		/// <summary>Reads the blocks, their properties and links of a sequence file.</summary>
		public static Sequence FromXml(XDocument doc, object game, bool a, bool b, bool c, bool d, string sourcePath)
		{
			var blocks = new Dictionary<string, SequenceBlock>();
			foreach (var e in doc.Root.Elements("Block"))
			{
				var typeName = (string)e.Attribute("type");
				var type = SequenceReflection.Instance.GetType(typeName) ?? throw new SequenceException("Unknown block type " + typeName);
				var block = (SequenceBlock)Activator.CreateInstance(type);
				block.Id = (string)e.Attribute("id");
				foreach (var p in e.Elements("Property"))
				{
					var prop = type.GetProperty((string)p.Attribute("name"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					// A block's SequenceProperty (a field of its name) takes the value as its immediate value.
					var held = prop == null ? type.GetField((string)p.Attribute("name"))?.GetValue(block) as SequenceProperty : null;
					if (held != null)
						prop = held.GetType().GetProperty("ImmediateValue", BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
					if (prop == null)
						throw new SequenceException(block, "Unknown property " + (string)p.Attribute("name"));
					prop.SetValue(held ?? (object)block, ConvertValue((string)p.Attribute("value"), prop.PropertyType));
				}
				block.Init();
				blocks.Add(block.Id, block);
			}
			foreach (var l in doc.Root.Elements("Link"))
				Find(blocks, (string)l.Attribute("from")).Connect(Find(blocks, (string)l.Attribute("to")));
			return new Sequence(blocks.Values, sourcePath);
		}

		static Connection Find(Dictionary<string, SequenceBlock> blocks, string end)
		{
			var dot = end.IndexOf('.');
			if (dot < 0 || !blocks.TryGetValue(end.Substring(0, dot), out var block))
				throw new SequenceException("Bad link end " + end);
			return block.GetConnection(end.Substring(dot + 1)) ?? throw new SequenceException(block, "No connection " + end);
		}

		/// <summary>A text as a value of the type: an enum, a convertible, or a type with an explicit or implicit cast from string.</summary>
		public static object ConvertValue(string text, Type type)
		{
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text);
			var cast = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(m => (m.Name == "op_Explicit" || m.Name == "op_Implicit") && m.ReturnType == type && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string));
			if (cast != null) return cast.Invoke(null, new object[] { text });
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
