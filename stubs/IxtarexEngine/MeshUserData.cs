// Stand-in for the engine's per-mesh render data (Ixtarex.Engine): which of the mesh's material slots are drawn by the
// deferred path.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class MeshUserData
	{
		readonly HashSet<int> mDeferred = new HashSet<int>();

		public void SetDeferred(int materialIndex, bool deferred)
		{
			if (deferred) mDeferred.Add(materialIndex);
			else mDeferred.Remove(materialIndex);
		}
	}
}
