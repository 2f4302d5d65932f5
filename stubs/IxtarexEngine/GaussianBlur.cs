// Stand-in for the engine's two-pass blur effect (Ixtarex.Engine.GaussianBlur): a horizontal then a vertical blur material.
namespace Ixtarex.Engine
{
	public class GaussianBlur : PostProcessComponent
	{
		protected Material blurHMaterial = Material.FromFile("PostProcess/GaussianBlur.bdae", "BlurHorizontal");
		protected Material blurVMaterial = Material.FromFile("PostProcess/GaussianBlur.bdae", "BlurVertical");

		public GaussianBlur() : base("PostProcess/GaussianBlur.bdae") { }

		public override int PostProcessPassCount => 2;

		public override void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			target.BlitTexture(source.ColorTexture, pass == 0 ? blurHMaterial : blurVMaterial, BlitTextureOptions.None);
		}

		public override void Dispose()
		{
			base.Dispose();
			blurHMaterial?.Dispose();
			blurHMaterial = null;
			blurVMaterial?.Dispose();
			blurVMaterial = null;
		}
	}
}
