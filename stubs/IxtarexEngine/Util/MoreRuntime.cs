// Stand-in for the engine's Ixtarex.Util.MoreRuntime: runtime helpers (an equality comparer for native handles).
using System;
using System.Collections.Generic;

namespace Ixtarex.Util
{
	public static class MoreRuntime
	{
		public static IEqualityComparer<IntPtr> IntPtrEqualityComparer { get; } = EqualityComparer<IntPtr>.Default;
	}
}
