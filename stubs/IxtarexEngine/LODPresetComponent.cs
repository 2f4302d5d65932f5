// Stand-in for the engine's Ixtarex.Engine.LODPresetComponent: a named list of level-of-detail settings, one a level.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class LODPresetComponent : Component
	{
		public class LODPresetSettings
		{
			/// <summary>The farthest distance at which the level is shown.</summary>
			public float MaxDistance { get; set; }
		}

		public List<LODPresetSettings> PresetSettings { get; set; } = new List<LODPresetSettings>();
	}
}
