// Stand-in for the engine's post-process component (Ixtarex.Engine.PostProcessComponent): an effect with its own material, read from
// a material file; the default pass copies the source into the target.
using System;

namespace Ixtarex.Engine
{
	public abstract class PostProcessComponent : Component, IPostProcess, IDisposable
	{
		readonly string materialFile;
		protected Material material;

		protected PostProcessComponent(string materialFile, bool createMaterial = true)
		{
			this.materialFile = materialFile;
			material = Material.FromFile(materialFile, "") ?? new Material(materialFile);
		}

		public virtual bool PostProcessEnabled => true;
		public virtual int PostProcessPassCount => 1;
		public string RenderLayer { get; set; } = "";

		/// <summary>Reads the material again from its file and gives it the parameters.</summary>
		protected virtual void UpdateMaterial()
		{
			material = Material.FromFile(materialFile, material?.CurrentTechnique ?? "") ?? material;
			UpdateMaterialParameters(material);
		}

		protected virtual void UpdateMaterialParameters(Material material) { }

		public virtual void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			target.BlitTexture(source.ColorTexture, material, BlitTextureOptions.None);
		}

		public virtual void Dispose()
		{
			material?.Dispose();
			material = null;
		}
	}
}
