// Stand-in for the engine's Ixtarex.Util.ITraversable<T>: a node of a tree that can be walked.
using System.Collections.Generic;

namespace Ixtarex.Util
{
	public interface ITraversable<T>
	{
		IEnumerable<T> GetAllChildren(bool reversed = false);
	}
}
