// Stand-in for the engine's Ixtarex.Sequences.SequenceProperty: a property of a block, of any type, that holds an
// immediate value and can be linked through its parameter connection; a linked connection's value wins.
namespace Ixtarex.Sequences
{
	public abstract class SequenceProperty
	{
		protected SequenceProperty(string name) { Name = name; }

		public string Name { get; }
		/// <summary>The parameter connection a value can be linked to (null when the property takes none).</summary>
		public Connection Connection { get; set; }
		/// <summary>Whether the editor shows the connection rather than the immediate field.</summary>
		public bool UseConnection { get; set; }
		public object ImmediateValue => ImmediateObject;
		protected abstract object ImmediateObject { get; }

		public object Evaluate(IScriptContext context)
			=> Connection != null && Connection.Connected ? Connection.GetValue(context) : ImmediateObject;
	}
}
