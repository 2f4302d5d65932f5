// Stand-in for the engine's Ixtarex.Engine.LightManagerComponent: the global light manager of a world.
using System;

namespace Ixtarex.Engine
{
	public class LightManagerComponent : Component
	{
	}
}
