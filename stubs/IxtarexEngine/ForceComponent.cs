// Stand-in for the engine's Ixtarex.Engine.ForceComponent: a force field for particles.
using System;

namespace Ixtarex.Engine
{
	public class ForceComponent : Component
	{
	}
}
