/*
 * Forces one level of detail: it disables the current level, enables the requested one, then turns
 * off the component itself.
 */
using Ixtarex.Engine;

namespace Game
{
    public static class LODComponentExtensions
    {
        public static void ForceEnableLod(this LODComponent lod, int lodToEnable)
        {
            lod.DisableLod(lod.CurrentLod);
            lod.EnableLod(lodToEnable);
            lod.Enabled = false;
        }
    }
}
