using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Game.Database;
using UserInterface.Widgets;
using LogUtils = Common.LogUtils;
using Game.Database.ObjectTypes;
using Ixtarex.Collections;
using Newtonsoft.Json;

namespace Game
{
	/// <summary>
	/// Abstract base component that game components derive from. It adds no members.
	/// </summary>
	[Component("Game/GameBaseComponent", isAbstract = true)]
	public class GameComponent : Component
	{

	}
}
