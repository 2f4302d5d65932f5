// Stand-in for the engine's rendering state of Ixtarex.Engine.World: its technique map, its shadow map (none until one is
// made) and its render layers.
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public static class WorldRenderingExtensions
	{
		static readonly ConditionalWeakTable<World, TechniqueMapManager> sTechniqueMaps = new ConditionalWeakTable<World, TechniqueMapManager>();
		static readonly ConditionalWeakTable<World, ShadowMap> sShadowMaps = new ConditionalWeakTable<World, ShadowMap>();
		static readonly ConditionalWeakTable<World, RenderLayerRange> sLayers = new ConditionalWeakTable<World, RenderLayerRange>();

		public static TechniqueMapManager GetTechniqueMapManager(this World world) => sTechniqueMaps.GetOrCreateValue(world);

		public static ShadowMap GetShadowMap(this World world) => sShadowMaps.TryGetValue(world, out var map) ? map : null;

		extension(World world)
		{
			/// <summary>The layers drawn, followed from the first time they are asked for.</summary>
			public RenderLayerRange RenderLayer => sLayers.GetValue(world, w =>
			{
				var range = new RenderLayerRange();
				w.EndRenderLayer += layer => { if (layer > range.Last) range.Last = layer; };
				return range;
			});
		}
	}
}
