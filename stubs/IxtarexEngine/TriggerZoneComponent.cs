// Stand-in for the engine's Ixtarex.Engine.TriggerZoneComponent: a zone that tells when objects enter and leave it.
using System;

namespace Ixtarex.Engine
{
	public abstract class TriggerZoneComponent : Component
	{
		protected abstract bool IsInZone(Vector3 position);
	}
}
