// Stand-in for the engine's Ixtarex.Engine.LevelsComponent: the game definition's list of levels.
using System;

namespace Ixtarex.Engine
{
	public class LevelsComponent : Component
	{
	}
}
