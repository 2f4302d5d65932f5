// Stand-in for the engine's sequence library (Ixtarex.Sequences), its blocks: a sequence is a graph of blocks; an action
// block runs when control reaches one of its inputs and passes control on through the outputs it sets in its RunResult;
// a value block hands a value to the parameters linked to its result.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Sequences
{
	public enum BehaviorTreeFlowResult
	{
		None,
		Success,
		Succeeded = Success,
		Failure,
		Failed = Failure,
		Running,
		Again = Running,
	}

	public enum ConnectionKind { Input, Output, EventOutput, Parameter, Result, Instance }

	/// <summary>What a parameter connection stands for: a plain parameter, or a variable of a block's expression.</summary>
	public enum ConnectionType { Default, Variable, Value, Data }

	/// <summary>A link from the connection that gives (an output or result) to the one that takes (an input or parameter).</summary>
	public class Link
	{
		public Link(Connection source, Connection target) { Source = source; Target = target; }
		public Connection Source { get; }
		public Connection Target { get; }
	}

	public class Connection
	{
		readonly List<Link> links = new List<Link>();

		public Connection(SequenceBlock block, string name, ConnectionKind kind, Type dataType = null)
		{
			Block = block; Name = name; Kind = kind; DataType = dataType ?? typeof(object);
		}

		/// <summary>A parameter connection of the given type.</summary>
		public Connection(string name, SequenceBlock block, ConnectionType type) : this(block, name, ConnectionKind.Parameter) { Type = type; }

		public ConnectionType Type { get; set; }

		public SequenceBlock Block { get; }
		public string Name { get; set; }
		public ConnectionKind Kind { get; }
		public Type DataType { get; }
		/// <summary>The value a parameter takes while nothing is linked to it.</summary>
		public object DefaultValue { get; set; }
		public IList<Link> Links => links;
		public bool Connected => links.Count > 0;

		public void Connect(Connection other)
		{
			if (links.Any(l => l.Target == other)) return;
			var link = new Link(this, other);
			links.Add(link);
			other.links.Add(link);
		}

		/// <summary>
		/// A parameter's value: the value last set on the result linked to it in this context, else what the
		/// linked value block gives, else its default. A result's value: the one set on it in this context.
		/// </summary>
		public object GetValue(IScriptContext context)
		{
			if (Kind == ConnectionKind.Result)
				return context.GetConnectionValue(this, out var own) ? own : (Block as ValueBlock)?.Get(context);
			foreach (var l in links)
			{
				var link = l.Source == this ? l.Target : l.Source;
				if (link.Kind != ConnectionKind.Result) continue;
				if (context.GetConnectionValue(link, out var v)) return v;
				if (link.Block is ValueBlock vb) return vb.Get(context);
			}
			return DefaultValue;
		}

		public void SetValue(object value, IScriptContext context) => context.SetConnectionValue(this, value);

		public override string ToString() => Block?.GetType().Name + "." + Name;
	}

	public class RunResult
	{
		readonly List<Connection> outputs = new List<Connection>();

		public IReadOnlyList<Connection> Outputs => outputs;
		public BehaviorTreeFlowResult FlowResult { get; private set; } = BehaviorTreeFlowResult.None;
		public bool Immediate { get; private set; }

		/// <summary>Control leaves the block through output (none for null).</summary>
		public void Set(Connection output, BehaviorTreeFlowResult flowResult = BehaviorTreeFlowResult.Success, bool immediate = false)
		{
			if (output != null) outputs.Add(output);
			FlowResult = flowResult;
			Immediate = immediate;
		}

		/// <summary>The flow stops here: control leaves through no output.</summary>
		public void setTerminate()
		{
			outputs.Clear();
			FlowResult = BehaviorTreeFlowResult.Failure;
		}
	}

	public class SequenceProperty<T> : SequenceProperty
	{
		public SequenceProperty(string name) : base(name) { }
		public new T ImmediateValue { get; set; }
		protected override object ImmediateObject => ImmediateValue;
		public override string ToString() => ImmediateValue?.ToString();
	}

	public abstract class SequenceBlock
	{
		readonly List<Connection> connections = new List<Connection>();

		public string Id { get; set; }
		public virtual string Text { get; set; }
		public IReadOnlyList<Connection> Connections => connections;
		public Connection GetConnection(string name) => connections.FirstOrDefault(c => c.Name == name);

		/// <summary>The block's connection for debug information (none by default).</summary>
		public Connection InfoConnection { get; protected set; }

		/// <summary>Makes the given connections (nulls left out) the block's connections, in that order.</summary>
		protected void RefreshConnections(IEnumerable<Connection> list)
		{
			var kept = list.Where(c => c != null).ToList();
			connections.Clear();
			connections.AddRange(kept);
		}

		public event EventHandler Changed;
		protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

		Connection Add(string name, ConnectionKind kind, Type type = null)
		{
			var c = new Connection(this, name, kind, type);
			connections.Add(c);
			return c;
		}

		protected Connection AddInput(string name) => Add(name, ConnectionKind.Input);
		protected Connection AddOutput(string name) => Add(name, ConnectionKind.Output);
		protected Connection AddEventOutput(string name) => Add(name, ConnectionKind.EventOutput);
		protected Connection AddParameter(string name, Type type = null) => Add(name, ConnectionKind.Parameter, type);
		protected Connection AddResult(string name, Type type = null) => Add(name, ConnectionKind.Result, type);
		protected Connection AddInstance(string name, bool visible) => Add(name, ConnectionKind.Instance);
		/// <summary>A property of the block; a connectable one also gets a parameter connection of its name.</summary>
		protected SequenceProperty<T> AddProperty<T>(string name, bool connectable = false, bool immediate = true, string defaultText = null)
		{
			var property = new SequenceProperty<T>(name);
			if (connectable)
				property.Connection = Add(name, ConnectionKind.Parameter, typeof(T));
			if (immediate && !string.IsNullOrEmpty(defaultText))
				property.ImmediateValue = (T)SequenceLoader.ConvertValue(defaultText, typeof(T));
			return property;
		}

		/// <summary>Editor-time set up.</summary>
		public virtual void Init() { }

		/// <summary>Set up for a run in the context.</summary>
		public virtual void Init(IScriptContext context) { }

		public virtual void OnStop(IScriptContext context) { }

		public override string ToString() => Text ?? GetType().Name;
	}

	public abstract class ActionBlock : SequenceBlock
	{
		public abstract void Run(Connection input, IScriptContext context, RunResult result);
	}

	public abstract class ValueBlock : SequenceBlock
	{
		public abstract object Get(IScriptContext context);
		public virtual bool CanWrite => false;
		public virtual Type DataType => typeof(object);
	}

	/// <summary>Event output of a block that fires outside its Run.</summary>
	public class EventTriggeredEventArgs : EventArgs
	{
		public EventTriggeredEventArgs(Connection output, object sender, Dictionary<Connection, object> values)
		{
			Output = output; Sender = sender; Values = values;
		}
		public Connection Output { get; }
		public object Sender { get; }
		public Dictionary<Connection, object> Values { get; }
	}

	public delegate void EventTriggeredEventHandler(object sender, EventTriggeredEventArgs e);
}
