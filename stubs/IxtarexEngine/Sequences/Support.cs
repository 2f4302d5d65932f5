// Stand-in for the engine's sequence library (Ixtarex.Sequences), its helpers: errors, block type lookup, the game
// interface, profiler hooks, and the field kinds blocks show.
using System;
using System.Linq;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
	public class SequenceException : Exception
	{
		public SequenceException(string message, Exception inner = null) : base(message, inner) { }
		public SequenceException(SequenceBlock block, string message) : base(block?.GetType().Name + ": " + message) { Block = block; }
		public SequenceBlock Block { get; }
	}

	/// <summary>Block and value types by name, among the game's assemblies.</summary>
	public class SequenceReflection
	{
		public static SequenceReflection Instance { get; } = new SequenceReflection();
		public Type GetType(string name) => Type.GetType(name) ?? ComponentAssemblies.FindType(name);
	}

	/// <summary>What the sequence library asks of the game.</summary>
	public interface IGame
	{
		System.Collections.Generic.IEnumerable<string> GetInstancesList(string type);
		string GetDataPath();
	}

	public static class AssemblyManager
	{
		public static Func<string, bool> IsExternalAssembly { get; set; }
	}

	public static class Profiler
	{
		public static Func<string, IntPtr> CreateNativeStringCallback { get; set; }
		public static Action<string> PushEventManagedStringCallback { get; set; }
		public static Action<IntPtr> PushEventNativeStringCallback { get; set; }
		public static Action PopEventCallback { get; set; }
	}

	/// <summary>A class name a block is about.</summary>
	public struct ClassField
	{
		public ClassField(string value) { Value = value; }
		public string Value { get; }
		public static explicit operator ClassField(string value) => new ClassField(value);
		public override string ToString() => Value;
	}

	/// <summary>An instance name a block is about.</summary>
	public struct InstanceField
	{
		public InstanceField(string value) { Value = value; }
		public string Value { get; }
		public static explicit operator InstanceField(string value) => new InstanceField(value);
		public override string ToString() => Value;
	}
}
