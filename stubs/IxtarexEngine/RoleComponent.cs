// Stand-in for the engine's Ixtarex.Engine.RoleComponent: an actor's role.
using System;

namespace Ixtarex.Engine
{
	public class RoleComponent : Component
	{
	}
}
