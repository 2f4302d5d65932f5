// Stand-in for the engine's Ixtarex.Engine.TagBatchableComponent: the tag of objects the run-time batcher may batch.
using System;

namespace Ixtarex.Engine
{
	public class TagBatchableComponent : Component
	{
		public string Label { get; set; }
	}
}
