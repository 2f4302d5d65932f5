// Stand-in for the engine's Ixtarex.Engine.StaticBatchingComponent: merges static meshes into batches that draw together.
// The renderer is not rebuilt, so no mesh is in a batch (GetSegmentInfos gives null); a material set on a segment is the
// one GetBatchMaterial reads back.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public class StaticBatchingComponent : Component
	{
		/// <summary>Where a mesh's parts sit in the batches: the batch scene node and a handle for each part.</summary>
		public class SegmentInfos
		{
			public int BatchSceneNodeIdx { get; set; }
			public int[] SegmentHandles { get; set; } = new int[0];
		}

		readonly Dictionary<(int node, int segment), (IntPtr material, IntPtr renderVisitor)> segmentMaterials =
			new Dictionary<(int, int), (IntPtr, IntPtr)>();

		public event Action OnPreUpdateBatches;
		public event Action OnPreReloadBatch;
		public event Action OnPostReloadBatch;

		/// <summary>The file the static geometry of the batches is read from.</summary>
		public string StaticGeoFilePath { get; set; } = "";

		public SegmentInfos GetSegmentInfos(MeshComponent mesh) => null;

		/// <summary>How many batch scene nodes there are (none: no mesh is batched).</summary>
		public int GetBatchSceneNodesCount() => 0;

		readonly Dictionary<int, byte[]> vertexColors = new Dictionary<int, byte[]>();

		/// <summary>Sets the vertex colours of a batch scene node's vertices (packed bytes, as saved).</summary>
		public void SetAllVertexColors(int batchSceneNodeIdx, byte[] colors) => vertexColors[batchSceneNodeIdx] = colors;

		/// <summary>The batch a segment is drawn in (-1: in none).</summary>
		public int GetSegmentBatch(int batchSceneNodeIdx, int segmentHandle) => -1;

		public void SetSegmentMaterial(int batchSceneNodeIdx, int segmentHandle, IntPtr material, IntPtr renderVisitor)
			=> segmentMaterials[(batchSceneNodeIdx, segmentHandle)] = (material, renderVisitor);

		/// <summary>Writes the segment's material and render visitor handles to the two pointers (zero when none was set).</summary>
		public void GetBatchMaterial(int batchSceneNodeIdx, int segmentHandle, IntPtr material, IntPtr renderVisitor)
		{
			segmentMaterials.TryGetValue((batchSceneNodeIdx, segmentHandle), out var set);
			Marshal.WriteIntPtr(material, set.material);
			Marshal.WriteIntPtr(renderVisitor, set.renderVisitor);
		}
	}
}
