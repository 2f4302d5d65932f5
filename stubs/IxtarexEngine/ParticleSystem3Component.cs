// Stand-in for the engine's Ixtarex.Engine.ParticleSystem3Component: a particle system of the newer kind.
using System;

namespace Ixtarex.Engine
{
	public class ParticleSystem3Component : Component
	{
	}
}
