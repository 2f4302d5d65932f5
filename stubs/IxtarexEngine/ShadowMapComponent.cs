// Stand-in for the engine's shadow map renderer (Ixtarex.Engine.ShadowMapComponent): draws no shadows, keeps the settings it is given.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class ShadowMapComponent : Component
	{
		public enum DepthPixelFormat { }

		readonly Dictionary<int, float> cascadeSplits = new Dictionary<int, float>();
		float constantOffset, normalOffset, cascadeIntersticeSize;
		int cascadeCount;

		public DirectionalLightComponent Light { get; set; }
		public DepthPixelFormat PixelFormat { get; set; }
		public int ShadowMapSize { get; set; }

		public void SetConstantOffset(float value) { constantOffset = value; }
		public float GetConstantOffset() => constantOffset;
		public void SetNormalOffset(float value) { normalOffset = value; }
		public float GetNormalOffset() => normalOffset;
		public void SetCascadeCount(int value) { cascadeCount = value; }
		public int GetCascadeCount() => cascadeCount;
		public void SetCascadeSplit(int index, float value) { cascadeSplits[index] = value; }
		public float GetCascadeSplit(int index) => cascadeSplits.TryGetValue(index, out float value) ? value : 0f;
		public void SetCascadeIntersticeSize(float value) { cascadeIntersticeSize = value; }
		public float GetCascadeIntersticeSize() => cascadeIntersticeSize;
	}
}
