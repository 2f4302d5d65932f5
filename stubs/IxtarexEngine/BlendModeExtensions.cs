// Stand-in for the engine's blend state of a material (Ixtarex.Engine): blending is on for every mode but Opaque.
namespace Ixtarex.Engine
{
	public static class BlendModeExtensions
	{
		extension(BlendMode mode)
		{
			public bool Enabled => mode != BlendMode.Opaque;
		}
	}
}
