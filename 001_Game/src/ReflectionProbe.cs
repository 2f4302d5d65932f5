/*
 * Publishes a reflection probe's data as global material parameters: a main and an auxiliary cube
 * map loaded from file paths, their mip counts, spherical-harmonics coefficients, reflection
 * strength, parallax box bounds and probe position, plus a shared BRDF lookup table. Each setter
 * writes its global parameter at once, creating it on first use. OnActivate rebinds everything
 * through PrepareGlobalParameters, so the probe activated last overrides the others. Static fields
 * shared by all probes track which cube map is bound and hold a destroyed probe's still-bound map
 * until a different one is bound.
 */
using Ixtarex.Engine;
using Component = Ixtarex.Engine.Component;
using static Ixtarex.Engine.GraphicsSystem;
using Ixtarex.Util;
using System;
using System.ComponentModel;
using static Ixtarex.Engine.Texture;
using Vector3 = Ixtarex.Engine.Vector3;

namespace Game
{
    [Component("Game/Lighting/ReflectionProbe", false)]
    public class ReflectionProbe : Component
    {
        /// <summary>
        /// These are static and kept per slot. global* is the texture last bound to reflMap or
        /// reflMap_aux by any probe. cached* is a texture left behind by a destroyed probe,
        /// disposed on the next bind of a different texture.
        /// </summary>
        private static TextureCube cachedReflectionProbe;
        private static TextureCube globalReflectionProbe;
        private static TextureCube cachedReflectionProbe_aux;
        private static TextureCube globalReflectionProbe_aux;

        private string cubemapFilePath;

        private string cubemapFilePath_aux;

        private TextureCube cubemap;

        private TextureCube cubemap_aux;

        // Spherical harmonics coefficients
        private Vector3 cC;
        private Vector3 cAr;
        private Vector3 cAg;
        private Vector3 cAb;

        private int numMips;

        private float strength;

        /// <summary>
        /// The setters keep boxMin ≤ boxMax on each axis.
        /// </summary>
        private Vector3 boxMin;
        private Vector3 boxMax;

        /// <summary>
        /// Every new probe makes sure the shared brdfTable parameter has a texture.
        /// </summary>
        public ReflectionProbe()
        {
            LoadBRDFTable();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // A cube map that is still bound is not disposed here, because materials still
            // reference it. It is parked in the cache and disposed when another texture is bound.
            // One that is no longer bound is disposed now.
            if (cubemap == globalReflectionProbe) cachedReflectionProbe = cubemap; else cubemap?.Dispose();
            if (cubemap_aux == globalReflectionProbe_aux) cachedReflectionProbe_aux = cubemap_aux; else cubemap_aux?.Dispose();
        }

        [Texture]
        public string ReflectionMap
        {
            get => cubemapFilePath;
            set
            {
                cubemapFilePath = value;

                try
                {
                    // The as cast turns a non-cube texture into null, which is then bound and
                    // counts as 0 mip levels. The new map is bound before the old one is disposed,
                    // so the global parameter never holds the disposed texture. If loading throws,
                    // the old map stays bound while the path already shows the new value.
                    var tex = (Texture.FromFile(cubemapFilePath)) as TextureCube;
                    SetGlobalReflectionProbe(tex);
                    cubemap?.Dispose();
                    cubemap = tex;
                }
                catch (Exception)
                {
                    // Silently ignores the problem, so it doesnt drown the console
                }

                // Runs even when loading failed; only the main map updates the probe position.
                SetGlobalVec3Param("reflProbePos", GameObject.WorldPosition);
            }
        }

        [Texture]
        public string AuxReflectionMap
        {
            get => cubemapFilePath_aux;
            set
            {
                cubemapFilePath_aux = value;

                try
                {
                    var tex = (Texture.FromFile(cubemapFilePath_aux)) as TextureCube;
                    SetAuxGlobalReflectionProbe(tex);
                    cubemap_aux?.Dispose();
                    cubemap_aux = tex;
                }
                catch (Exception)
                {
                    // Silently ignores the problem, so it doesnt drown the console
                }
            }
        }

        public Vector3 SphericalHarmonics_cC
        {
            get => cC;
            set
            {
                cC = value;
                SetGlobalVec3Param("cC", cC);
            }
        }

        public Vector3 SphericalHarmonics_cAr
        {
            get => cAr;
            set
            {
                cAr = value;
                SetGlobalVec3Param("cAr", cAr);
            }
        }

        public Vector3 SphericalHarmonics_cAg
        {
            get => cAg;
            set
            {
                cAg = value;
                SetGlobalVec3Param("cAg", cAg);
            }
        }

        public Vector3 SphericalHarmonics_cAb
        {
            get => cAb;
            set
            {
                cAb = value;
                SetGlobalVec3Param("cAb", cAb);
            }
        }
        
        public float ReflectionStrength
        {
            get => strength;
            set
            {
                strength = value;
                SetGlobalFloatParam("reflStrength", strength);
            }
        }
        
        public Vector3 BoxMin
        {
            get => boxMin;
            set
            {
                // Each axis is capped at the current boxMax, so the order of assignment matters.
                // With boxMax at (0,0,0), setting BoxMin to (1,-2,3) stores (0,-2,0), so when
                // growing the box, set BoxMax first.
                boxMin = new Vector3(Math.Min(value.X, boxMax.X), Math.Min(value.Y, boxMax.Y), Math.Min(value.Z, boxMax.Z));
                SetGlobalVec3Param("reflBoxMin", boxMin);
            }
        }
        
        public Vector3 BoxMax
        {
            get => boxMax;
            set
            {
                // Mirror of BoxMin: each axis is raised to at least the current boxMin.
                boxMax = new Vector3(Math.Max(value.X, boxMin.X), Math.Max(value.Y, boxMin.Y), Math.Max(value.Z, boxMin.Z));
                SetGlobalVec3Param("reflBoxMax", boxMax);
            }
        }

        public TextureCube CubeMap => cubemap;

        /// <summary>
        /// Binds tex to reflMap for every material and publishes its mip count, which is 0 for
        /// null. A map parked by a destroyed probe is disposed only after a different texture has
        /// replaced it in the parameter; rebinding that same texture keeps it cached.
        /// </summary>
        public void SetGlobalReflectionProbe(TextureCube tex)
        {
            IMaterialParameter reflectionsCube = Material.GetGlobalParameter("reflMap");
            if (!reflectionsCube.IsValid)
            {
                reflectionsCube = Material.AddGlobalParameter("reflMap", typeof(TextureCube), 1);
            }
            reflectionsCube.SetValue(tex);

            SetGlobalFloatParam("numMipMaps", tex?.LevelCount ?? 0);

            if (cachedReflectionProbe != null && tex != cachedReflectionProbe) ResetCachedReflectionProbe();
            globalReflectionProbe = tex;
        }

        public void SetAuxGlobalReflectionProbe(TextureCube tex)
        {
            IMaterialParameter reflectionsCube = Material.GetGlobalParameter("reflMap_aux");
            if (!reflectionsCube.IsValid)
            {
                reflectionsCube = Material.AddGlobalParameter("reflMap_aux", typeof(TextureCube), 1);
            }
            reflectionsCube.SetValue(tex);

            SetGlobalFloatParam("numMipMaps_aux", tex?.LevelCount ?? 0);

            if (cachedReflectionProbe_aux != null && tex != cachedReflectionProbe_aux) ResetAuxCachedReflectionProbe();
            globalReflectionProbe_aux = tex;
        }

        /// <summary>
        /// Looks up the named global parameter and adds it as a single Vector3 if it does not exist
        /// yet, so callers need no setup order.
        /// </summary>
        public void SetGlobalVec3Param(string name, Vector3 value)
        {
            IMaterialParameter reflectionsCube = Material.GetGlobalParameter(name);
            if (!reflectionsCube.IsValid)
            {
                reflectionsCube = Material.AddGlobalParameter(name, typeof(Vector3), 1);
            }
            reflectionsCube.SetValue(value);
        }

        public void SetGlobalFloatParam(string name, float value)
        {
            IMaterialParameter reflectionsCube = Material.GetGlobalParameter(name);
            if (!reflectionsCube.IsValid)
            {
                reflectionsCube = Material.AddGlobalParameter(name, typeof(float), 1);
            }
            reflectionsCube.SetValue(value);
        }

        public void PrepareGlobalParameters()
        {
            // Binds the cubemap
            SetGlobalReflectionProbe(cubemap);
            SetAuxGlobalReflectionProbe(cubemap_aux);
            // Binds the cubemap position
            SetGlobalVec3Param("reflProbePos", GameObject.WorldPosition);
            // Binds spherical harmonics coefficients
            SetGlobalVec3Param("cC", cC);
            SetGlobalVec3Param("cAr", cAr);
            SetGlobalVec3Param("cAg", cAg);
            SetGlobalVec3Param("cAb", cAb);
            // Binds the reflection strength
            SetGlobalFloatParam("reflStrength", strength);
            // Bind the box parallax correction boundaries
            SetGlobalVec3Param("reflBoxMin", boxMin);
            SetGlobalVec3Param("reflBoxMax", boxMax);
        }

        public override void OnActivate()
        {
            base.OnActivate();
            PrepareGlobalParameters();
        }

        public void LoadBRDFTable()
        {
            // The lookup table file is loaded only when the parameter returned here has no texture
            // yet.
            IMaterialParameter reflBrdfLut = Material.AddGlobalParameter("brdfTable", typeof(Texture2D), 1);
            if (reflBrdfLut.GetTexture() == null)
            {
                using (var test = Texture.FromFile("Shaders/Engine/brdf_lut.ktx", Texture.CreateOptions.None))
                {
                    test.WrapMode = TextureWrap.Clamp;
                    reflBrdfLut.SetValue(test);
                }
            }
        }

        public void ClearSH()
        {
            // Goes through the property setters, so each coefficient's global parameter is zeroed
            // as well.
            SphericalHarmonics_cC = Vector3.Zero;
            SphericalHarmonics_cAr = Vector3.Zero;
            SphericalHarmonics_cAg = Vector3.Zero;
            SphericalHarmonics_cAb = Vector3.Zero;
        }// clears spherical harmonics

        public void ClearReflectionMap()
        {
            // Each slot gets a black texture of its own, owned by the cube map of that slot, so
            // replacing one slot's map never disposes the texture that the other still shows.
            var black = TextureCube.FromSolidColor(Color.Black);
            var blackAux = TextureCube.FromSolidColor(Color.Black);
            SetGlobalReflectionProbe(black);
            SetAuxGlobalReflectionProbe(blackAux);
            // The old maps are disposed only after the black maps have been bound in their place.
            cubemap?.Dispose();
            cubemap = black;
            cubemap_aux?.Dispose();
            cubemap_aux = blackAux;
        }

        /// <summary>
        /// Disposes the parked texture; it is called only once that texture is no longer the bound
        /// one.
        /// </summary>
        private void ResetCachedReflectionProbe()
        {
            cachedReflectionProbe?.Dispose();
            cachedReflectionProbe = null;
        }

        private void ResetAuxCachedReflectionProbe()
        {
            cachedReflectionProbe_aux?.Dispose();
            cachedReflectionProbe_aux = null;
        }

        private bool IsGloballyBound(TextureCube tex) => tex != null && (tex == globalReflectionProbe || tex == globalReflectionProbe_aux);
    }
}
