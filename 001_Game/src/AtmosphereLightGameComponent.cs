/*
 * Holds the scene-wide ambient, ambient occlusion, fog, height fog and rim light settings and
 * mirrors them into the shared LightManagerGameComponent.globalParameters. Each property setter
 * stores its value and, only while the component is Active, writes the derived shader value at
 * once. PrepareParameters writes those derived values again in one pass, so edits made while
 * inactive reach the shader once it runs while Active. Colors go through ToLinearGamma before
 * upload. Several uploads combine more than one property, so each of those setters rebuilds the
 * combined value from the current state of the others. The height fog texture is owned here: it is
 * loaded when its path changes and disposed on destroy.
 */
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Util;

using Engine = Ixtarex.Engine;

namespace Game
{
    [Engine.Component("Graphics/Lighting/AtmosphereLight", false)]
    [Scriptable()]
    public class AtmosphereLightGameComponent : LightGameComponent
    {
        /// <summary>
        /// Backing fields for the properties below. The setters, not the fields, push values to the
        /// shader, so assign through the properties to keep globalParameters in step.
        /// </summary>
        private float ambientLightIntensity;
        private Color ambientLightColorTop;
        private Color ambientLightColorSide;
        private Color ambientLightColorSide2;
        private float rotateAmbientSide;
        private Color ambientLightColorBottom;
        private bool enableAO;
        private Color colorAO;
        private float widthAO;
        private float litAOStrength;
        private Color fogColor;
        private Vector2 fogNearFar;
        private Color heightFogColor;
        private Vector2 heightFogStartEnd;
        private float fogTextureStrength;
        private float fogTextureTiling;
        private float fogTextureSpeed;
        private Color rimLightColor;
        private float rimLightIntensity;
        private float rimLightSize;

        /// <summary>
        /// Scales all four ambient colors, so this setter re-uploads AmbientColorA, B, B2 and C
        /// together. Each is the linear-gamma color times this value: a top color linearized to
        /// (0.8, 0.6, 0.4) at intensity 0.5 uploads (0.4, 0.3, 0.2).
        /// </summary>
        [Category("003.Ambient"), Scriptable()]
        public float AmbientLightIntensity
        {
            get
            {
                return ambientLightIntensity;
            }
            set
            {
                ambientLightIntensity = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.AmbientColorA.SetValue(AmbientLightColorTop.ToLinearGamma() * AmbientLightIntensity);
                    LightManagerGameComponent.globalParameters.AmbientColorB.SetValue(AmbientLightColorSide.ToLinearGamma() * AmbientLightIntensity);
                    LightManagerGameComponent.globalParameters.AmbientColorB2.SetValue(AmbientLightColorSide2.ToLinearGamma() * AmbientLightIntensity);
                    LightManagerGameComponent.globalParameters.AmbientColorC.SetValue(AmbientLightColorBottom.ToLinearGamma() * AmbientLightIntensity);
                }
            }
        }

        /// <summary>
        /// Uploads only AmbientColorA, still multiplied by the current AmbientLightIntensity, so
        /// color and intensity can be set in either order and give the same result.
        /// </summary>
        [Category("003.Ambient"), Scriptable()]
        public Engine.Color AmbientLightColorTop
        {
            get
            {
                return ambientLightColorTop;
            }
            set
            {
                ambientLightColorTop = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.AmbientColorA.SetValue(AmbientLightColorTop.ToLinearGamma() * AmbientLightIntensity);
                }
            }
        }

        /// <summary>
        /// Same pattern as the top color, feeding AmbientColorB and scaled by
        /// AmbientLightIntensity.
        /// </summary>
        [Category("003.Ambient"), Scriptable()]
        public Engine.Color AmbientLightColorSide
        {
            get
            {
                return ambientLightColorSide;
            }
            set
            {
                ambientLightColorSide = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.AmbientColorB.SetValue(AmbientLightColorSide.ToLinearGamma() * AmbientLightIntensity);
                }
            }
        }

        /// <summary>
        /// Second side color, feeding AmbientColorB2, also scaled by AmbientLightIntensity.
        /// </summary>
        [Category("003.Ambient"), Scriptable()]
        public Engine.Color AmbientLightColorSide2
        {
            get
            {
                return ambientLightColorSide2;
            }
            set
            {
                ambientLightColorSide2 = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.AmbientColorB2.SetValue(AmbientLightColorSide2.ToLinearGamma() * AmbientLightIntensity);
                }
            }
        }
        
        /// <summary>
        /// Passed through to RotateAmbientSide without scaling or color conversion.
        /// </summary>
        [Category("003.Ambient"), Scriptable()]
        public float RotateAmbientSide
        {
            get
            {
                return rotateAmbientSide;
            }
            set
            {
                rotateAmbientSide = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.RotateAmbientSide.SetValue(RotateAmbientSide);
                }
            }
        }

        /// <summary>
        /// Bottom color, feeding AmbientColorC, scaled like the other three.
        /// </summary>
        [Category("003.Ambient"), Scriptable()]
        public Engine.Color AmbientLightColorBottom
        {
            get
            {
                return ambientLightColorBottom;
            }
            set
            {
                ambientLightColorBottom = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.AmbientColorC.SetValue(AmbientLightColorBottom.ToLinearGamma() * AmbientLightIntensity);
                }
            }
        }

        /// <summary>
        /// The ColorAO upload packs the AO color's RGB with WidthAO in the alpha channel and sends
        /// plain White when disabled. Black AO with width 1 sends (0,0,0,1) when enabled and White
        /// when not. EnableAO, ColorAO and WidthAO each rebuild this same value.
        /// </summary>
        [Category("004.Ambient Occlusion"), Scriptable()]
        public bool EnableAO
        {
            get
            {
                return enableAO;
            }
            set
            {
                enableAO = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.ColorAO.SetValue(EnableAO ? new Engine.Color(ColorAO.R, ColorAO.G, ColorAO.B, WidthAO) : Engine.Color.White);
            }
        }

        /// <summary>
        /// Only R, G and B of this color are used, since alpha is replaced by WidthAO. Unlike the
        /// other colors here, it is sent without ToLinearGamma.
        /// </summary>
        [Category("004.Ambient Occlusion"), Scriptable()]
        public Engine.Color ColorAO
        {
            get
            {
                return colorAO;
            }
            set
            {
                colorAO = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.ColorAO.SetValue(EnableAO ? new Engine.Color(ColorAO.R, ColorAO.G, ColorAO.B, WidthAO) : Engine.Color.White);
            }
        }

        /// <summary>
        /// Travels in the alpha channel of the ColorAO upload, so it reaches the shader only while
        /// EnableAO is true.
        /// </summary>
        [Category("004.Ambient Occlusion"), Scriptable()]
        public float WidthAO
        {
            get
            {
                return widthAO;
            }
            set
            {
                widthAO = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.ColorAO.SetValue(EnableAO ? new Engine.Color(ColorAO.R, ColorAO.G, ColorAO.B, WidthAO) : Engine.Color.White);
            }
        }

        /// <summary>
        /// Uploaded on its own slot, whether or not EnableAO is set.
        /// </summary>
        [Category("004.Ambient Occlusion"), Scriptable()]
        public float LitAOStrength
        {
            get
            {
                return litAOStrength;
            }
            set
            {
                litAOStrength = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.LitAOStrength.SetValue(LitAOStrength);
            }
        }

        /// <summary>
        /// Uploaded as FogLightColor after linear-gamma conversion. No intensity scales it.
        /// </summary>
        [Category("005.Fog"), Scriptable()]
        public Engine.Color FogColor
        {
            get
            {
                return fogColor;
            }
            set
            {
                fogColor = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.FogLightColor.SetValue(FogColor.ToLinearGamma());
            }
        }

        /// <summary>
        /// Sent unchanged to FogNearFar. The constructor default is (20, 2000).
        /// </summary>
        [Category("005.Fog"), Scriptable()]
        public Vector2 FogNearFar
        {
            get
            {
                return fogNearFar;
            }
            set
            {
                fogNearFar = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.FogNearFar.SetValue(FogNearFar);
            }
        }

        /// <summary>
        /// Converted to linear gamma like FogColor, but uploaded to its own HeightFogColor slot.
        /// </summary>
        [Category("006.Height Fog"), Scriptable()]
        public Engine.Color HeightFogColor
        {
            get
            {
                return heightFogColor;
            }
            set
            {
                heightFogColor = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.HeightFogColor.SetValue(HeightFogColor.ToLinearGamma());
            }
        }

        /// <summary>
        /// Sent unchanged to HeightFogStartEnd. The constructor default is (-1000, 0).
        /// </summary>
        [Category("006.Height Fog"), Scriptable()]
        public Vector2 HeightFogStartEnd
        {
            get
            {
                return heightFogStartEnd;
            }
            set
            {
                heightFogStartEnd = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.HeightFogStartEnd.SetValue(HeightFogStartEnd);
            }
        }

        /// <summary>
        /// Current height fog texture path; the setter below compares each new path against this
        /// value.
        /// </summary>
        private string texturePath = "3d/Environments/_texture/gyms/noiseWind.tga";
        /// <summary>
        /// Texture created by LoadTexture and owned by this component. It is disposed when replaced
        /// or on destroy, and it is null after an empty path or after destroy.
        /// </summary>
        public Texture heightFogTexture = null;

        /// <summary>
        /// Only a changed path does any work. Assigning the current string again does not reload or
        /// re-upload the texture.
        /// </summary>
        [Category("006.Height Fog"), FileName("Textures", "*.*")]
        public string HeightFogTextureFile
        {
            get
            {
                return texturePath;
            }
            set
            {
                if (texturePath != value)
                {
                    texturePath = value;
                    // If loading yields no texture, the shader's texture is cleared, as the old
                    // one is disposed.
                    LoadTexture(value);
                    if (heightFogTexture != null)
                    {
                        heightFogTexture.Filter = TextureFilter.AnisotropicHQ;

                        // While inactive, the loaded texture is kept but not uploaded here.
                        if (Active)
                            LightManagerGameComponent.globalParameters.HeightFogTexture.SetValue(heightFogTexture);
                    }
                    else if (Active)
                        LightManagerGameComponent.globalParameters.HeightFogTexture.SetValue((Texture)null);
                }
            }
        }

        /// <summary>
        /// Strength, tiling and speed share one HeightFogTextureParams vector packed as (speed,
        /// strength, tiling), and each of the three setters rebuilds the whole vector from the
        /// current values. Unlike most properties here, these three carry no Scriptable attribute.
        /// </summary>
        [Category("006.Height Fog")]
        public float FogTextureStrength
        {
            get
            {
                return fogTextureStrength;
            }
            set
            {
                fogTextureStrength = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.HeightFogTextureParams.SetValue(new Vector3(FogTextureSpeed, FogTextureStrength, FogTextureTiling));
            }
        }

        /// <summary>
        /// Lands in the Z component of HeightFogTextureParams.
        /// </summary>
        [Category("006.Height Fog")]
        public float FogTextureTiling
        {
            get
            {
                return fogTextureTiling;
            }
            set
            {
                fogTextureTiling = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.HeightFogTextureParams.SetValue(new Vector3(FogTextureSpeed, FogTextureStrength, FogTextureTiling));
            }
        }

        /// <summary>
        /// Lands in the X component of HeightFogTextureParams.
        /// </summary>
        [Category("006.Height Fog")]
        public float FogTextureSpeed
        {
            get
            {
                return fogTextureSpeed;
            }
            set
            {
                fogTextureSpeed = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.HeightFogTextureParams.SetValue(new Vector3(FogTextureSpeed, FogTextureStrength, FogTextureTiling));
            }
        }

        /// <summary>
        /// Converted to linear gamma and uploaded alone. Its strength is the separate
        /// RimLightIntensity upload, not a multiplier applied here.
        /// </summary>
        [Category("007.Rim"), Scriptable()]
        public Engine.Color RimLightColor
        {
            get
            {
                return rimLightColor;
            }
            set
            {
                rimLightColor = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.RimLightColor.SetValue(RimLightColor.ToLinearGamma());
            }
        }

        /// <summary>
        /// Uploaded as-is, without clamping or scaling. The constructor default is 0.
        /// </summary>
        [Category("007.Rim"), Scriptable()]
        public float RimLightIntensity
        {
            get
            {
                return rimLightIntensity;
            }
            set
            {
                rimLightIntensity = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.RimLightIntensity.SetValue(RimLightIntensity);
            }
        }

        /// <summary>
        /// The shader receives the inverted value 30 - min(size, 29.99). Size 25 sends 5, size 10
        /// sends 20, and any size of 29.99 or more sends 0.01, so the uploaded value never drops
        /// below 0.01.
        /// </summary>
        [Category("007.Rim"), Scriptable()]
        public float RimLightSize
        {
            get
            {
                return rimLightSize;
            }
            set
            {
                rimLightSize = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.RimLightSize.SetValue(30 - GameMath.Min(RimLightSize, 29.99f));
            }
        }

        /// <summary>
        /// Sets every default through its property so each goes through the normal setter path.
        /// Order matters where one default copies another: FogColor takes the top ambient color
        /// already set to White, and HeightFogColor then copies FogColor.
        /// </summary>
        public AtmosphereLightGameComponent()
        {
            SetName("AtmosphereLight");
            IsBakable = false;

            AmbientLightColorTop = Color.White;
            AmbientLightColorSide = Color.White;
            AmbientLightColorSide2 = Color.White;
            AmbientLightColorBottom = Color.White;
            AmbientLightIntensity = 1.0f;
            RotateAmbientSide = 0.0f;

            ColorAO = Color.Black;
            WidthAO = 1.0f;
            LitAOStrength = 0.75f;
            EnableAO = false;

            FogColor = AmbientLightColorTop;
            FogNearFar = new Vector2(20, 2000);

            HeightFogColor = FogColor;
            HeightFogStartEnd = new Vector2(-1000, 0);

            FogTextureTiling = 1;
            FogTextureStrength = 1;
            FogTextureSpeed = 1;

            RimLightColor = Color.Yellow;
            RimLightIntensity = 0;
            RimLightSize = 25;
        }

        /// <summary>
        /// Releases the height fog texture after the base teardown and clears the reference, so
        /// this field is not disposed a second time.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (heightFogTexture != null)
            {
                heightFogTexture.Dispose();
                heightFogTexture = null;
            }
        }

        /// <summary>
        /// Does nothing unless Active. It first normalizes the four ambient colors with
        /// MakeColorFull, writing them back through their setters, which upload them already. It
        /// then sends every derived value in one pass with the same formulas the individual setters
        /// use.
        /// </summary>
        public override void PrepareParameters()
        {
            if (Active)
            {
                AmbientLightColorTop = MakeColorFull(AmbientLightColorTop);
                AmbientLightColorSide = MakeColorFull(AmbientLightColorSide);
                AmbientLightColorSide2 = MakeColorFull(AmbientLightColorSide2);
                AmbientLightColorBottom = MakeColorFull(AmbientLightColorBottom);

                LightManagerGameComponent.globalParameters.AmbientColorA.SetValue(AmbientLightColorTop.ToLinearGamma() * AmbientLightIntensity);
                LightManagerGameComponent.globalParameters.AmbientColorB.SetValue(AmbientLightColorSide.ToLinearGamma() * AmbientLightIntensity);
                LightManagerGameComponent.globalParameters.AmbientColorB2.SetValue(AmbientLightColorSide2.ToLinearGamma() * AmbientLightIntensity);
                LightManagerGameComponent.globalParameters.AmbientColorC.SetValue(AmbientLightColorBottom.ToLinearGamma() * AmbientLightIntensity);
                LightManagerGameComponent.globalParameters.RotateAmbientSide.SetValue(RotateAmbientSide);

                LightManagerGameComponent.globalParameters.LitAOStrength.SetValue(LitAOStrength);
                LightManagerGameComponent.globalParameters.ColorAO.SetValue(EnableAO ? new Engine.Color(ColorAO.R, ColorAO.G, ColorAO.B, WidthAO) : Engine.Color.White);

                LightManagerGameComponent.globalParameters.FogLightColor.SetValue(FogColor.ToLinearGamma());
                LightManagerGameComponent.globalParameters.FogNearFar.SetValue(FogNearFar);

                LightManagerGameComponent.globalParameters.HeightFogColor.SetValue(HeightFogColor.ToLinearGamma());
                LightManagerGameComponent.globalParameters.HeightFogStartEnd.SetValue(HeightFogStartEnd);
                LightManagerGameComponent.globalParameters.HeightFogTextureParams.SetValue(new Vector3(FogTextureSpeed, FogTextureStrength, FogTextureTiling));

                LightManagerGameComponent.globalParameters.RimLightColor.SetValue(RimLightColor.ToLinearGamma());
                LightManagerGameComponent.globalParameters.RimLightIntensity.SetValue(RimLightIntensity);
                LightManagerGameComponent.globalParameters.RimLightSize.SetValue(30 - GameMath.Min(RimLightSize, 29.99f));
            }
        }

        /// <summary>
        /// Hashes the current property values together with the base component's hash cast to int.
        /// </summary>
        public override HashSum GetHash()
        {
            return HashSum.FromObjects(AmbientLightColorTop, AmbientLightColorSide, AmbientLightColorSide2, AmbientLightColorBottom, AmbientLightIntensity, RotateAmbientSide,
                                       ColorAO, WidthAO, EnableAO, FogColor, FogNearFar, HeightFogColor, HeightFogStartEnd,
                                       FogTextureTiling, FogTextureStrength, FogTextureSpeed,
                                       RimLightColor, RimLightIntensity, RimLightSize,
                                       (int)base.GetHash());
        }
        /// <summary>
        /// Draws a unit-radius five-pointed star in the XZ plane around Position. Stepping 144°
        /// five times visits 0°, 144°, 288°, 72° (432°) and 216° (576°) and closes back at 0°
        /// (720°), with each line joining one point to the next.
        /// </summary>
        public override void DrawVisual()
        {
            base.DrawVisual();

            Angle angle = new Ixtarex.Engine.Angle() { Degrees = 0 };
            Angle step = new Ixtarex.Engine.Angle() { Degrees = 144 };

            for (int i = 0; i < 5; i++)
            {
                Vector3 va = new Vector3(GameMath.Cos(angle), 0, GameMath.Sin(angle)) + Position;
                angle += step;
                Vector3 vb = new Vector3(GameMath.Cos(angle), 0, GameMath.Sin(angle)) + Position;

                DrawDebug.DrawLine(new Line3(va, vb), gizmoColor);
            }
        }

        /// <summary>
        /// Disposes any current texture before loading anything. A null or empty path therefore
        /// leaves heightFogTexture null rather than holding the previous texture.
        /// </summary>
        private void LoadTexture(string path)
        {
            if (heightFogTexture != null)
            {
                heightFogTexture.Dispose();
                heightFogTexture = null;
            }
            if (!string.IsNullOrEmpty(path))
            {
                heightFogTexture = Texture.FromFile(path);
            }
        }
    }
}
