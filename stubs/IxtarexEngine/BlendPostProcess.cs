// Stand-in for the engine's Ixtarex.Engine.BlendPostProcess: a post-process pass that blends a texture over the scene.
namespace Ixtarex.Engine
{
	public class BlendPostProcess : PostProcessComponent
	{
		public BlendPostProcess() : base("PostEffects.bdae", false)
		{
			material.CurrentTechnique = "Blend";
		}

		/// <summary>The texture blended over the scene (none: the scene is copied as it is).</summary>
		public Texture Texture { get; set; }

		public override void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			if (Texture == null)
				base.PostProcess(source, target, renderInfo, pass);
			else
				target.BlitTexture(source.ColorTexture, Texture, material, BlitTextureOptions.None);
		}
	}
}
