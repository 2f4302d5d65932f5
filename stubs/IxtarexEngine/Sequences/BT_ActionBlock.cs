// Stand-in for the engine's Ixtarex.Sequences.BT_ActionBlock: an action block of a behaviour tree, which reports how it
// went (success, failure, still running) through its RunResult and builds its connections and properties by type.
using System;

namespace Ixtarex.Sequences
{
	public abstract class BT_ActionBlock : ActionBlock
	{
		protected BT_ActionBlock()
		{
			AddInput("In");
			AddOutput("Out");
		}

		/// <summary>The name a new block of this kind is shown with.</summary>
		public string DefaultName { get; set; }

		/// <summary>Control leaves through the output on success, and through none otherwise.</summary>
		protected void SetResult(RunResult result, BehaviorTreeFlowResult code)
		{
			Connection output = null;
			foreach (Connection c in Connections)
				if (c.Kind == ConnectionKind.Output) { output = c; break; }
			result.Set(code == BehaviorTreeFlowResult.Success ? output : null, code);
		}

		/// <summary>A parameter connection of the given data type.</summary>
		protected Connection AddConnection(string name, ConnectionType type, Type dataType, bool visible)
		{
			Connection c = AddParameter(name, dataType);
			c.Type = type;
			return c;
		}

		/// <summary>A data result connection.</summary>
		protected new Connection AddResult(string name, Type dataType)
		{
			Connection c = base.AddResult(name, dataType);
			c.Type = ConnectionType.Data;
			return c;
		}

		/// <summary>A property of the given type, linked through the connection.</summary>
		protected SequenceProperty AddProperty(Type type, string name, Connection connection)
		{
			var property = (SequenceProperty)Activator.CreateInstance(typeof(SequenceProperty<>).MakeGenericType(type), name);
			property.Connection = connection;
			return property;
		}
	}
}
