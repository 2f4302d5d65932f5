// Stand-in for the engine's Ixtarex.Engine.BatchSystemComponent: the global batching system of a world.
using System;

namespace Ixtarex.Engine
{
	public class BatchSystemComponent : Component
	{
		readonly System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();

		public System.Collections.Generic.IEnumerable<string> Labels => labels;

		public void AddLabel(string label)
		{
			if (!string.IsNullOrEmpty(label) && !labels.Contains(label)) labels.Add(label);
		}

		/// <summary>The labels of the world's batchable tags, each as its own name and value.</summary>
		public static System.Collections.Generic.Dictionary<string, string> ScanLabels(World world)
		{
			var d = new System.Collections.Generic.Dictionary<string, string>();
			foreach (var t in world.Root.AllChildren)
				foreach (var c in t.Components)
					if (c is TagBatchableComponent tag && tag.Label != null) d[tag.Label] = tag.Label;
			return d;
		}
	}
}
