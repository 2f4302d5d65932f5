// Stand-in for the engine's Ixtarex.Engine.RenderTargetComponent: a camera's render target of a given size,
// whose output texture is registered under OutputTextureName once the component is created (nothing is drawn).
namespace Ixtarex.Engine
{
	public class RenderTargetComponent : Component
	{
		public int Width { get; set; }
		public int Height { get; set; }
		public string OutputTextureName { get; set; }

		protected override void OnCreate()
		{
			base.OnCreate();
			if (!string.IsNullOrEmpty(OutputTextureName))
				Texture.Register(OutputTextureName, new Texture2D { Width = Width, Height = Height });
		}
	}
}
