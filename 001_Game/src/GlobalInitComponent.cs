/*
 * Game definition component that sets the post-processing render target format on activation and
 * announces the first world through WorldInitialized. It listens to the application's world list
 * and, on the first addition that finds GameApp.World set, raises the event with that world and
 * stops listening.
 */
using System;
using Game.Components;
using Ixtarex.Engine;

namespace Game
{
    public class WorldInitializedEventArgs : EventArgs
    {
        public World World { get; }

        public WorldInitializedEventArgs(World world)
        {
            World = world;
        }
    }

    [Component("World/GlobalInitComponent")]
    public class GlobalInitComponent : GameComponent
    {
        /// <summary>
        /// Looks the component up on the game definition on each call rather than caching it.
        /// </summary>
        public static GlobalInitComponent GetInstance() => GameApp.GameDefinition.GetComponent<GlobalInitComponent>();

        public event EventHandler<WorldInitializedEventArgs> WorldInitialized;

        private static GameApplication GameApp => GameApplication.Instance;

        public override void OnActivate()
        {
            GlobalInit();
            GameApp.Worlds.ItemAdded += WorldAdded;
        }

        void GlobalInit()
        {
            PostProcessManager.RenderTargetPixelFormat = PixelFormat.R8G8B8A8UNorm;
        }

        void WorldAdded(Ixtarex.Collections.IndexedListItemArgs<World> e)
        {
            if (GameApp.World != null)
            {
                WorldInitialized?.Invoke(this, new WorldInitializedEventArgs(GameApp.World));
                GameApp.Worlds.ItemAdded -= WorldAdded;
            }
        }
    }
}
