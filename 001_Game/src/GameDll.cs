using Ixtarex.Engine;
using Ixtarex.Engine.Geometry;
using Ixtarex.Engine.Instrumentation;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Declares no members.
	/// </summary>
	public class GameDll
	{
	}
}
