// Stand-in for the engine's enum helpers (Ixtarex.Util.EnumExtensions): the number behind an enum value.
using System;

namespace Ixtarex.Util
{
	public static class EnumExtensions
	{
		public static int ToInt<T>(this T value) where T : struct, Enum => Convert.ToInt32(value);
	}
}
