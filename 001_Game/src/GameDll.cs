/*
 * Declares an empty public class with no fields, methods or behavior.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	public class GameDll
	{
	}
}
