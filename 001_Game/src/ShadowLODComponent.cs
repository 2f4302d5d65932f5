/*
 * At start, an object that has a TagShadowCaster and a "lod_shadow" child disables the
 * shadow-caster tag on each numbered lod child and sets "lod_shadow" to the "RegisterOnly" render
 * layers.
 */
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    [Component("Graphics/ShadowLODComponent", false)]
    public class ShadowLODComponent : GameComponent
    {
        private GameObject ShadowLOD => GameObject.GetChildByName("lod_shadow");

        private bool IsShadowCaster => GameObject.GetComponent<TagShadowCaster>() != null;

        public override void OnStart()
        {
            if (IsShadowCaster && ShadowLOD != null)
            {
                GetLODs().ForEach(lod => DisableShadowsForGameObject(lod));
                ShadowLOD.RenderLayers = "RegisterOnly";
            }
        }

        private IEnumerable<GameObject> GetLODs()
        {
            int i = 0;
            GameObject lod;
            do
            {
                // Stops at the first missing index: with lod0, lod1 and lod3, lod3 is never
                // returned.
                lod = GameObject.GetChildByName($"lod{i}");
                i++;
                if (lod != null)
                    yield return lod;
            } while (lod != null);
        }

        /// <summary>
        /// Adds the tag if it is absent, so every lod child ends up with a disabled one.
        /// </summary>
        private static void DisableShadowsForGameObject(GameObject go) => go.GetOrAddComponent<TagShadowCaster>().Enabled = false;
    }
}
