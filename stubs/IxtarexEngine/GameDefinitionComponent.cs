// Stand-in for the engine's Ixtarex.Engine.GameDefinitionComponent: the game definition's settings.
using System;

namespace Ixtarex.Engine
{
	public class GameDefinitionComponent : Component
	{
		public string GameName { get; set; }
		public string GameProfileSelector { get; set; }
		/// <summary>The UI library's start settings (JSON text).</summary>
		public string GlueConfig { get; set; }
		/// <summary>Frames a second at most (no limit below 0).</summary>
		public float FramerateLimit { get; set; } = -1f;
	}
}
