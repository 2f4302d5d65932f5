/*
 * Empty game component registered under "Game/GameBaseComponent", adding no members.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using LogUtils = Common.LogUtils;
using Ixtarex.Collections;
using Newtonsoft.Json;

namespace Game
{
	[Component("Game/GameBaseComponent", true)]
	public class GameComponent : Component
	{

	}
}
