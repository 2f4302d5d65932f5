// Stand-in for the engine's Ixtarex.Engine.LODComponent: which level of detail of its object is shown.
namespace Ixtarex.Engine
{
	public class LODComponent : Component
	{
		/// <summary>The level shown (the one last enabled).</summary>
		public int CurrentLod { get; private set; }

		public void EnableLod(int lod) => CurrentLod = lod;

		/// <summary>Hides the level; the current level stays until another is enabled.</summary>
		public void DisableLod(int lod) { }
	}
}
