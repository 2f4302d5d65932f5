// Stand-in for the engine's date helpers (Ixtarex.Util.DateTimeUtil): a Unix time in seconds as a UTC date.
using System;

namespace Ixtarex.Util
{
	public static class DateTimeUtil
	{
		public static DateTime FromEpoch(long seconds) => DateTime.UnixEpoch.AddSeconds(seconds);
	}
}
