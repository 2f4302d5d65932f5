// Stand-in for the engine's random pick from a sequence (Ixtarex.Engine): RandomElement gives one element chosen
// uniformly, or the default value when the sequence is empty.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	public static class RandomExtensions
	{
		static readonly FastRandom sRandom = new FastRandom();

		public static T RandomElement<T>(this IEnumerable<T> source)
		{
			IReadOnlyList<T> list = source as IReadOnlyList<T> ?? source.ToList();
			return list.Count == 0 ? default(T) : list[sRandom.Next(list.Count)];
		}
	}
}
