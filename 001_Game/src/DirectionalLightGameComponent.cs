/*
 * Controls a directional light's color, direction, shadow tint and scrolling cloud shadows by
 * writing them into the shared LightManagerGameComponent.globalParameters. Each setter stores its
 * value and, while Active, uploads the derived shader value at once. PrepareParameters re-uploads
 * all of them in one pass. OnUpdate, which the editor runs as well, recomputes Direction from the
 * object's rotation on every update, so the Direction setter fires continually. The component owns
 * the cloud texture loaded from CloudsTextureFile and disposes it on destroy.
 */
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

using Engine = Ixtarex.Engine;

namespace Game
{
    [Engine.Component("Graphics/Lighting/DirectionalLight", false)]
    [Scriptable()]
    public class DirectionalLightGameComponent : LightGameComponent
    {
        private Color color;
        private float intensity;
        private Color shadowColor;
        private bool enableCloudShadows;
        private Vector2 cloudSpeed;
        private Vector2 cloudTiling;
        private float cloudIntensity;
        private Texture cloudTexture;
        public string cloudTexturePath = "";
        private Vector3 direction;

        /// <summary>
        /// Color, Intensity and Direction go through their setters. ShadowColor and the cloud
        /// settings keep their default values until assigned.
        /// </summary>
        public DirectionalLightGameComponent()
        {
            SetName("DirectionalLight");
            IsBakable = false;
            Color = new Color(1.0f, 0.9739331f, 0.5568627f, 1.0f);
            Intensity = 0.5f;
            Direction = new Vector3(0, -1, 0);
            AmbientFactor = 0.2f;
        }

        /// <summary>
        /// SunColor is the linear-gamma color times Intensity, and Color and Intensity each rebuild
        /// it from both current values. A linearized (1, 0.9, 0.3) at intensity 0.5 uploads (0.5,
        /// 0.45, 0.15).
        /// </summary>
        [Category("005.Diffuse"), Scriptable()]
        public Engine.Color Color
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.SunColor.SetValue(Color.ToLinearGamma() * Intensity);
                }
            }
        }

        [Category("005.Diffuse"), Scriptable()]
        public float Intensity
        {
            get
            {
                return intensity;
            }

            set
            {
                intensity = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.SunColor.SetValue(Color.ToLinearGamma() * Intensity);
                }
            }
        }

        /// <summary>
        /// Uploaded as a Vector3 of the linearized RGB, dropping alpha.
        /// </summary>
        [Category("008.Shadow"), Scriptable()]
        public Engine.Color ShadowColor
        {
            get
            {
                return shadowColor;
            }

            set
            {
                shadowColor = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.ShadowColor.SetValue(ShadowColor.ToLinearGamma().ToVector3());
                }
            }
        }

        /// <summary>
        /// Plain auto-property; setting it uploads nothing.
        /// </summary>
        [Category("015.Ambient"), Scriptable()]
        public float AmbientFactor { get; set; }

        /// <summary>
        /// CloudShadowIntens is CloudIntensity when enabled and 0 otherwise, so disabling zeroes
        /// the upload while keeping the stored intensity. EnableCloudShadows and CloudIntensity
        /// both rebuild this value.
        /// </summary>
        [Category("025.Cloud Shadowing")]
        public bool EnableCloudShadows
        {
            get
            {
                return enableCloudShadows;
            }
            set
            {
                enableCloudShadows = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.CloudShadowIntens.SetValue(EnableCloudShadows ? CloudIntensity : 0);
            }
        }

        /// <summary>
        /// Loads straight into the cloudTexture field and bypasses the CloudTexture setter, so the
        /// new texture is not uploaded here; PrepareParameters sends it later while Active.
        /// </summary>
        [FileName("Textures", "*.tga"), EnabledIf("enableCloudShadows")]
        public string CloudsTextureFile
        {
            get
            {
                return cloudTexturePath;
            }
            set
            {
                if (cloudTexturePath != value)
                {
                    cloudTexturePath = value;
                    LoadTexture(value);
                    if (cloudTexture != null)
                        cloudTexture.Filter = TextureFilter.AnisotropicHQ;
                }
            }
        }

        [EnabledIf("enableCloudShadows")]
        public Vector2 CloudSpeed
        {
            get
            {
                return cloudSpeed;
            }
            set
            {
                cloudSpeed = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.CloudSpeed.SetValue(CloudSpeed);
            }
        }

        [EnabledIf("enableCloudShadows")]
        public Vector2 CloudTiling
        {
            get
            {
                return cloudTiling;
            }
            set
            {
                cloudTiling = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.CloudTiling.SetValue(CloudTiling);
            }
        }

        [EnabledIf("enableCloudShadows")]
        public float CloudIntensity
        {
            get
            {
                return cloudIntensity;
            }
            set
            {
                cloudIntensity = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.CloudShadowIntens.SetValue(enableCloudShadows ? CloudIntensity : 0);
            }
        }

        /// <summary>
        /// Assigning through this property uploads the texture immediately while Active.
        /// </summary>
        [TemplateIgnore(true)]
        public Texture CloudTexture
        {
            get
            {
                return cloudTexture;
            }
            set
            {
                cloudTexture = value;
                if (Active)
                    LightManagerGameComponent.globalParameters.CloudShadowTexture.SetValue(CloudTexture);
            }
        }

        /// <summary>
        /// The shader receives the negated direction, so the default (0, -1, 0) uploads (0, 1, 0).
        /// </summary>
        public Vector3 Direction
        {
            get
            {
                return direction;
            }

            set
            {
                direction = value;
                if (Active)
                {
                    LightManagerGameComponent.globalParameters.SunDirection.SetValue(-Direction);
                }
            }
        }

        /// <summary>
        /// Normalizes Color through its setter, then sends every value in one pass, including the
        /// cloud texture that the path setter leaves un-uploaded.
        /// </summary>
        public override void PrepareParameters()
        {
            if (Active)
            {
                Color = MakeColorFull(Color);
                LightManagerGameComponent.globalParameters.SunColor.SetValue(Color.ToLinearGamma() * Intensity);
                LightManagerGameComponent.globalParameters.SunDirection.SetValue(-Direction);
                LightManagerGameComponent.globalParameters.ShadowColor.SetValue(ShadowColor.ToLinearGamma().ToVector3());
                LightManagerGameComponent.globalParameters.CloudSpeed.SetValue(CloudSpeed);
                LightManagerGameComponent.globalParameters.CloudTiling.SetValue(CloudTiling);
                LightManagerGameComponent.globalParameters.CloudShadowIntens.SetValue(enableCloudShadows ? CloudIntensity : 0);
                LightManagerGameComponent.globalParameters.CloudShadowTexture.SetValue(CloudTexture);
            }
        }

        /// <summary>
        /// Combines only Direction, Color and the base hash.
        /// </summary>
        public override HashSum GetHash()
        {
            return HashSum.FromObjects(Direction.GetHashCode(), Color.GetHashCode(), (int)base.GetHash());
        }

        public override void OnEditorUpdate()
        {
            base.OnEditorUpdate();

            OnUpdate();
        }

        /// <summary>
        /// Direction is the local -Y axis rotated into world space, so an unrotated object points
        /// straight down.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            Direction = GameObject.WorldRotation * new Vector3(0, -1, 0);
        }

        public override void DrawVisual()
        {
            base.DrawVisual();

            DrawDebug.DrawArrow(Position, Direction, gizmoColor);
        }

        protected override void OnDestroy()
        {
            if (cloudTexture != null)
                cloudTexture.Dispose();
        }

        /// <summary>
        /// Disposes any current cloud texture before loading. A null or empty path therefore leaves
        /// cloudTexture null rather than holding the previous texture.
        /// </summary>
        private void LoadTexture(string path)
        {
            if (cloudTexture != null)
            {
                cloudTexture.Dispose();
                cloudTexture = null;
            }
            if (!string.IsNullOrEmpty(path))
            {
                cloudTexture = Texture.FromFile(path);
            }
        }
    }
}
