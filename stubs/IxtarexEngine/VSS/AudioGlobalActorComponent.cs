// Stand-in for the audio framework's global actor component (Ixtarex.VSS): the world-wide actor, same as any actor.
namespace Ixtarex.VSS
{
	public class AudioGlobalActorComponent : AudioActorComponent
	{
	}
}
