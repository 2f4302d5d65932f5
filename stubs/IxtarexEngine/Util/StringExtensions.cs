// Stand-in for the engine's string helpers of Ixtarex.Util.
namespace Ixtarex.Util
{
	public static class StringExtensions
	{
		/// <summary>The first maxLength characters (all of a shorter string; none for a negative length).</summary>
		public static string Truncate(this string value, int maxLength)
		{
			if (value == null || value.Length <= maxLength)
				return value;
			return value.Substring(0, System.Math.Max(0, maxLength));
		}
	}
}
