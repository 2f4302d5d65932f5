// Stand-in for the engine's attributes in Ixtarex.Engine (scripting, vertex layout, required systems).
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.All, Inherited = true)]
	public class ScriptableAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class HelpURLAttribute : Attribute
	{
		public HelpURLAttribute(string url) { Url = url; }
		public string Url { get; }
	}

	/// <summary>A component that needs a global component of the given type in its world.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequiredSystemAttribute : Attribute
	{
		public RequiredSystemAttribute(Type type) { Type = type; }
		public Type Type { get; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class AnimationClipAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public class NativeWrapperAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class VertexPositionAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class VertexColorAttribute : Attribute
	{
		public VertexColorAttribute(int index = 0) { Index = index; }
		public int Index { get; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class VertexTextureAttribute : Attribute
	{
		public VertexTextureAttribute(int index = 0) { Index = index; }
		public int Index { get; }
	}
}
