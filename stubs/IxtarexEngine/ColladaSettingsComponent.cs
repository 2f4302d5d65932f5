// Stand-in for the engine's Ixtarex.Engine.ColladaSettingsComponent: the game's Collada import settings.
using System;

namespace Ixtarex.Engine
{
	public class ColladaSettingsComponent : Component
	{
		/// <summary>Adjusts an object template read from a Collada node: the components named by NodeComponents for a name prefix are added.</summary>
		public System.Collections.Generic.Dictionary<string, string> NodeComponents { get; } = new System.Collections.Generic.Dictionary<string, string>();

		public void ProcessNode(Ixtarex.Templates.TObject template, ColladaDatabaseNode node)
		{
			foreach (var kv in NodeComponents)
				if (node.Name != null && node.Name.StartsWith(kv.Key))
					template.Add(new Ixtarex.Templates.TObject { DeclaredType = kv.Value, Name = kv.Value });
		}
	}
}
