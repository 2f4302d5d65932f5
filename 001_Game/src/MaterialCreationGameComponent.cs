/*
 * Keeps shared global material parameters up to date. Before each render it sets a
 * depth-linearization pair from the camera's near and far planes, and a "GameTime" value. Its file
 * property loads a texture into the global "PipNormalMap" parameter. The constructor installs
 * CreateMaterial as ColladaTemplateReader's material reader. OnCreate records the component as
 * Instance and registers the depth parameter, and OnDestroy clears Instance only if it still
 * points here.
 */
using System;
using System.IO;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;


namespace Game
{
    [Component("Graphics/MaterialCreation", false)]
    class MaterialCreationGameComponent : Component
    {
        public static MaterialCreationGameComponent Instance { get; private set; }

        private IMaterialParameter mProjDepthLinear = null;
        private string mPipNormalMapFilename = "";
        private Texture mPipNormalMap = null;

        [FileName("All", "*.*")]
        public string PipNormalMapTexture
        {
            set
            {
                mPipNormalMapFilename = value;

                // The old texture is released before loading the new one; a load failure returns
                // early and leaves the global parameter untouched.
                mPipNormalMap?.Dispose();

                try
                {
                    mPipNormalMap = Texture.FromFile(mPipNormalMapFilename, Texture.CreateOptions.CacheOrRestore);
                }
                catch (Exception)
                {
                    return;
                }

                IMaterialParameter parameter = Material.GetGlobalParameter("PipNormalMap");
                // The global parameter is created on first use and reused by later assignments.
                if (!parameter.IsValid)
                {
                    parameter = Material.AddGlobalParameter("PipNormalMap", typeof(Texture2D));
                }

                parameter.SetValue(mPipNormalMap);
            }

            get
            {
                return mPipNormalMapFilename;
            }
        }

        public MaterialCreationGameComponent()
        {
            SetName("MaterialCreation", false);

            ColladaTemplateReader.ReadMaterial = CreateMaterial;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            // The most recently created component replaces any earlier Instance.
            Instance = this;

            mProjDepthLinear = Material.AddGlobalParameter("CamProjDepthLinearOps", typeof(Vector2));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (Instance == this)
            {
                Instance = null;
            }

            mPipNormalMap?.Dispose();
        }
        private static TObject CreateMaterial(ColladaMaterial material)
        {
            return null;
        }

        /// <summary>
        /// Builds a template node that uses the Simple_Opaque shader with the Default technique,
        /// adding a DiffuseSampler entry only for a non-empty texture name.
        /// </summary>
        private static TObject CreateDefault(String diffuseTexture)
        {
            TObject materialNode = new TObject(new TName("default", TNameType.Component));
            materialNode.Add(new TValue(TName.PropertyName("FileName"), "Shaders/Environment/Simple_Opaque.bdae"));
            materialNode.Add(new TValue(TName.PropertyName("Technique"), "Default"));

            if (string.IsNullOrEmpty(diffuseTexture))
                return materialNode;

            materialNode.Add(new TValue(TName.PropertyName("DiffuseSampler"), diffuseTexture));
            return materialNode;
        }

        /// <summary>
        /// Strips trailing "_" segments from the file name one at a time and tries name plus suffix
        /// plus extension in the same folder. Example: "tex/rock_wall_d.png" with suffix "_n" tries
        /// "tex/rock_wall_n.png" and then "tex/rock_n.png", returning null if neither exists. A
        /// name with no underscore returns null without any check.
        /// </summary>
        private static String FindPathFromDiffuseTexture(String diffuseTexture, String suffix)
        {
            String texturePath = System.IO.Path.GetDirectoryName(diffuseTexture);
            String extension = System.IO.Path.GetExtension(diffuseTexture);
            String textureName = System.IO.Path.GetFileNameWithoutExtension(diffuseTexture);

            int fileNameIndex = textureName.LastIndexOf('_');
            while (fileNameIndex != -1)
            {
                textureName = textureName.Substring(0, fileNameIndex); // Remove suffix

                String path = System.IO.Path.Combine(texturePath, textureName + suffix + extension);
                if (GlfStream.Exists(path))
                    return path;

                fileNameIndex = textureName.LastIndexOf('_');
            }

            return null;
        }

        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            base.OnBeforeRender(renderInfo);

            if (renderInfo.Camera != null && mProjDepthLinear != null)
            {
                float near = renderInfo.Camera.Near;
                float far = renderInfo.Camera.Far;

                // Example: near 0.1 and far 100 give near/far 0.001, so the pair becomes (0.4995,
                // 0.5005).
                mProjDepthLinear.SetValue(new Vector2(0.5f - near / far * 0.5f, near / far * 0.5f + 0.5f));
            }

            // Uses world time while the world runs and application time otherwise, so "GameTime"
            // keeps advancing either way.
            if (World.IsRunning)
            {
                Material.GetGlobalParameter("GameTime").SetValue(World.TotalTime.Seconds);
            }
            else
            {
                Material.GetGlobalParameter("GameTime").SetValue(GameApplication.Instance.ApplicationTime.Seconds);
            }
        }
    }
}
