// Stand-in for the engine's Ixtarex.Engine.AntialiasingSetting: how many samples a render target's pixels take.
namespace Ixtarex.Engine
{
	public enum AntialiasingSetting { off, x2, x4, x4_R, x8, x16 }
}
