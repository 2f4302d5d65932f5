/*
 * Treats two int arrays as equal when their lengths match and every element matches in order.
 */
namespace Ixtarex.Engine
{
	using System.Collections.Generic;

	/// <summary>
	/// Compares arrays of render layers by their contents.
	/// </summary>
	public class RenderLayersComparer : IEqualityComparer<int[]>
	{
		public bool Equals(int[] x, int[] y)
		{
			if (x.Length != y.Length)
			{
				return false;
			}

			for (int i = 0; i < x.Length; i++)
			{
				if (x[i] != y[i])
				{
					return false;
				}
			}

			return true;
		}

		public int GetHashCode(int[] obj)
		{
			// Example: [1,2] hashes to (17*23+1)*23+2 = 9018; reordering the elements changes the
			// hash.
			int hash = 17;
			for (int i = 0; i < obj.Length; i++)
			{
				hash = hash * 23 + obj[i];
			}

			return hash;
		}
	}
}
