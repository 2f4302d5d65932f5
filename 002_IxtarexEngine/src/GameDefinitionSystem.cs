/*
 * Creates and owns the game definition GameObject in its own World, loaded from the first .game
 * file found or built with defaults when there is none. On create it ensures the definition has a
 * default material provider, a default asset browser settings provider and a Settings child, and
 * marks it as scene root. OnDestroy tears down the object and the World, and Save writes the
 * definition back as a template to the first .game file in the data path, or to a new one named
 * after the game.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Linq;

namespace Ixtarex.Engine
{
    [DependsOn(typeof(ComponentAssemblies))]
    [DependsOn(typeof(FileSystemManager))]
    public class GameDefinitionSystem : ISystem
    {
        public GameObject GameDefinition { get; private set; }
        public World GameDefinitionWorld { get; private set; }

        public GameObject Settings
        {
            get { return GameDefinition?.GetChildByName("Settings"); }
        }

        /// <summary>
        /// These accessors read GameDefinition directly, so they need OnCreate to have run.
        /// </summary>
        public string GameName
        {
            get { return GameDefinition.GetComponent<GameDefinitionComponent>().GameName; }
        }

        public string GameProfileSelector
        {
            get { return GameDefinition.GetComponent<GameDefinitionComponent>().GameProfileSelector; }
        }
        
        public GameDefinitionComponent GameDefinitionComponent
        {
            get { return GameDefinition.GetComponent<GameDefinitionComponent>(); }
        }

        [Preserve]
        public GameDefinitionSystem()
        {
        }

        void ISystem.OnCreate()
        {
            // Destroying a previous definition lets OnCreate run again; the World is created once
            // and reused.
            if (GameDefinition != null)
                GameDefinition.Destroy();

            if (GameDefinitionWorld == null)
                GameDefinitionWorld = new World(true);

            var gameDefinitionPath = GlfStream.EnumerateFiles("", "*.game").FirstOrDefault();
            if (string.IsNullOrEmpty(gameDefinitionPath))
            {
                // No game definition provided
                GameDefinition = GameDefinitionWorld.CreateObject(null, "Game");
                // The default game name is the last segment of the root path; for example a root
                // of /games/demo gives demo.
                GameDefinition.AddComponent<GameDefinitionComponent>().GameName = System.IO.Path.GetFileName(GameApplication.Instance.RootPath);
                GameDefinition.AddComponent<LevelsComponent>();
            }
            else
            {
                // Leading slashes are trimmed from the enumerated path before the file is loaded.
                gameDefinitionPath = gameDefinitionPath.TrimStart('/');
                GameDefinition = GameObject.CreateFromFile(GameDefinitionWorld, gameDefinitionPath, null, "Game");
                GameDefinition.BreakTopLevelTemplate();
            }

            // A default is added only when no component of the provider type exists, so a
            // definition file that supplies its own keeps it.
            if (!GameDefinition.Components.OfType<Ixtarex.Engine.DefaultMaterialComponentProvider>().Any())
            {
                GameDefinition.AddComponent<Ixtarex.Engine.DefaultMaterialComponent>();
            }

            if (!GameDefinition.Components.OfType<Ixtarex.Engine.AssetBrowserSettingsComponentProvider>().Any())
            {
                GameDefinition.AddComponent<Ixtarex.Engine.DefaultAssetBrowserSettings>();
            }

            // Settings is found by child name, so a definition that already has a child named
            // Settings skips loading the config file.
            if (Settings == null)
            {
                GameDefinition.AddGameObjectFromFile("Config/Settings.tx", "Settings");
            }

            GameDefinition.IsSceneRoot = true;
        }

        void ISystem.OnUpdate(double dt)
        {
        }

        void ISystem.OnDestroy()
        {
            if (GameDefinition != null)
            {
                GameDefinition.Destroy();
                GameDefinition = null;
            }

            GameDefinitionWorld.Dispose();
            GameDefinitionWorld = null;
        }

        public void Save()
        {
            // Save searches the data path on disk directly rather than through GlfStream.
            var path = System.IO.Directory.GetFiles(GameApplication.Instance.DataPath, "*.game").FirstOrDefault();
            if (string.IsNullOrEmpty(path))
                path = System.IO.Path.Combine(GameApplication.Instance.DataPath, GameName + ".game");
            GameDefinition.CreateTemplateFromRoot().Save(path);
        }
    }
}
