// Stand-in for the engine's Ixtarex.Util.EditorAttribute: names the custom editor that shows a property, and its category.
using System;

namespace Ixtarex.Util
{
	public enum CustomEditor
	{
		ComponentList,
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public class EditorAttribute : Attribute
	{
		public EditorAttribute(CustomEditor editor, string catName) { Editor = editor; CatName = catName; }
		public CustomEditor Editor { get; }
		public string CatName { get; }
	}
}
